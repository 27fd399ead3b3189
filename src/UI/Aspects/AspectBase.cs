namespace TallaNix.UI.Aspects
{
    /// <summary>
    /// An aspect in the main window's list; it creates its controller once, when first picked.
    /// </summary>
    public abstract class AspectBase : IAspect
    {
        public string DisplayNameInList { get; protected set; }

        public string DisplayNameInBar { get; protected set; }

        public IAspectController Controller { get; private set; }

        protected abstract IAspectController CreateController();

        /// <summary>
        /// Returns true when the controller was created by this call.
        /// </summary>
        internal bool EnsureController()
        {
            if (Controller != null)
                return false;

            Controller = CreateController();
            return true;
        }
    }
}
