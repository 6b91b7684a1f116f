/*
 * Empty data type for VIP description slots, which rely only on their index.
 */
namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel {
    public class VIPMinimizedDescriptionUISlotData {
    }
}
