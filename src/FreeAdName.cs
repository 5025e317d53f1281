/// <summary>
/// An enum of three values, Win, Shop and Gameing, with nothing attached to them here.
/// </summary>
public enum FreeAdName
{
    Win, Shop, Gameing
}
