namespace Assets.Scripts.Menu.Common
{
    /// <summary>
    /// The button events of the menus' controls (named by VIPMinimizedUI's using aliases).
    /// </summary>
    public static class NGUIEventType
    {
        public enum E_ButtonEvent
        {
            OnClick,
        }

        public delegate void T_PostButtonEvent(E_ButtonEvent buttonEvent);
    }
}
