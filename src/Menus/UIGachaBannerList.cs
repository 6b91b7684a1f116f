/// <summary>
/// 扭蛋界面的活动横幅列表
/// </summary>
public class UIGachaBannerList : UICKDraggableList<GachaBannerNode>
{
}
