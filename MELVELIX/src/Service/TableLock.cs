/*
 * Holds named lock objects shared across the service classes. For example, TableAdr takes bde_lock
 * and then adr_lock when loading, and per_lock when deleting personnel rows.
 */
namespace MELVELIX.Service
{
    public static class TableLock
    {
        /// <summary>
        /// Each getter returns the single object created when the class is initialized, so every
        /// caller locks on the same instance.
        /// </summary>
        public static object bde_lock { get; } = new object();
        public static object per_lock { get; } = new object();
        public static object adr_lock { get; } = new object();
        public static object proj_lock { get; } = new object();
        public static object v_per_lock { get; } = new object();
        public static object v_projadr_lock { get; } = new object();
        public static object v_projekteInPanelbar_lock { get; } = new object();
        public static object template_lock { get; } = new object();
        public static object dok_lock { get; } = new object();
        public static object logging_lock { get; } = new object();
        public static object rescue_lock { get; } = new object();
        public static object saveProcess_lock { get; } = new object();
        public static object projartikel_lock { get; } = new object();
        public static object std_lock { get; } = new object();
        public static object dokimage_lock { get; } = new object();
        public static object doktemplate_lock { get; } = new object();
        public static object perdokimage_lock { get; } = new object();
        public static object addressdokimage_lock { get; } = new object();
    }
}
