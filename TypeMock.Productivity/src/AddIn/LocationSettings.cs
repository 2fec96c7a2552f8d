namespace TypeMock.AddIn.Infrastructure.ShellConfigItems
{
    /// <summary>
    /// Where the add-in's items go in the IDE's menus.
    /// </summary>
    public class LocationSettings
    {
        /// <summary>
        /// Caption of the add-in's root menu on the menu bar.
        /// </summary>
        public string RootItem
        {
            get { return "Typemock"; }
        }
    }
}
