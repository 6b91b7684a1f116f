public enum ITEM_TYPE
{
}
