namespace Model
{
    /// <summary>
    /// A role-to-menu permission (SYS_ROLE_MENU).
    /// </summary>
    public class SysRoleMenu
    {
        public string RoleId { get; set; }
        public int MenuId { get; set; }
    }
}
