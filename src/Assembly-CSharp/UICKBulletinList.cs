/// <summary>
/// Asks each entry of m_dynamicItems, cast to UICKBulletinNode, to refresh its content or its
/// selection display.
/// </summary>
public class UICKBulletinList : UICKDraggableList<CKBulletinNode> {
    public void UpdateNodes() {
        foreach (var i in m_dynamicItems) {
            var bulletinItem = i as UICKBulletinNode;
            bulletinItem.UpdateNode();
        }
    }

    public void UpdateSelection() {
        foreach (var i in m_dynamicItems) {
            var bulletinItem = i as UICKBulletinNode;
            bulletinItem.UpdateSelection();
        }
    }
}
