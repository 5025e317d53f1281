/*
 * Odin-serialized asset for one item. Its icon preview sits left of the stacked ID, Name and Value
 * fields in the inspector.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

public class ItemDataBase : SerializedScriptableObject {

    [HorizontalGroup("Split", 55, LabelWidth = 70), HideLabel,PreviewField(55,ObjectFieldAlignment.Left)]
    public Texture Icon;

    [VerticalGroup("Split/Info")]
    public int ID;
    
    [VerticalGroup("Split/Info")]
    public string Name;

    [VerticalGroup("Split/Info")]
    public int Value;
}
