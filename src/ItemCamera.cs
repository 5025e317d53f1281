/*
 * Loads item meshes from Resources onto preview cameras: either one item by id, or a page of nine,
 * each into a child camera's "Container/item".
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemCamera : Singleton<ItemCamera> {

    public Transform item;


    public void UpdateItem(int id)
    {
        string path = Consts.Path_Item_Model + id;//字符相加
        item.GetComponent<MeshFilter>().mesh = Resources.Load(path, typeof(Mesh)) as Mesh;

    }

    public void UpdateItems(int page)
    {
        List<ItemDataBase> itemList= Game.Instance.itemList;
        Transform cameras = transform.Find("Cameras");
        for (int i = 0; i < 9; i++)
        {
            // Page p fills slots from item p*9: page 2 shows items 18 to 26, so itemList needs at
            // least p*9+9 entries.
            ItemDataBase b = itemList[page * 9 + i];
            string path = Consts.Path_Item_Model + b.Name;
            cameras.GetChild(i).Find("Container/item").GetComponent<MeshFilter>().mesh = Resources.Load(path, typeof(Mesh)) as Mesh;
        }
    }

    public void Show()
    {
        transform.Find("Cameras").gameObject.SetActive(true);
    }

    public void Hide()
    {
        transform.Find("Cameras").gameObject.SetActive(false);
    }

}
