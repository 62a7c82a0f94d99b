/*
 * Plain data holder for one menu item; MenuID is a string here, while SysRoleMenu keeps MenuId as
 * an int.
 */
namespace Model
{
    /// <summary>
    /// A menu item (SYS_MENU).
    /// </summary>
    public class SysMenu
    {
        public string MenuID { get; set; }
        public string MenuName { get; set; }
        public string Remark { get; set; }
        public string ParentID { get; set; }
        public int MenuLV { get; set; }
    }
}
