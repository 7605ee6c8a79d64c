using System;

namespace MS.Services.Generators
{
    /// <summary>
	/// Base class for the output generators.
	/// </summary>
	public abstract class BaseGenerator : IGenerator, IDisposable
	{
		#region Fields
        
        private Configuration.AtomData atom;
		private Configuration.ServiceProviderData service;
		private IBriteZaContext context;        

		#endregion //  Fields

		#region Constructor 

        /// <summary>
        /// Leaves atom, service and context null; Start must run before any Write method that reads
        /// Context.
        /// </summary>
        protected BaseGenerator()
		{
		}

        protected BaseGenerator(Configuration.AtomData atom, Configuration.ServiceProviderData service, IBriteZaContext context)
		{
			this.atom = atom;
			this.service = service;
			this.context = context;
		}

        /// <summary>
        /// Allows an <see cref="BaseGenerator"/> instance to attempt to free
        /// resources and perform other cleanup operations before the
        /// <see cref="BaseGenerator"/> is reclaimed by garbage collection.
        /// </summary>
        ~BaseGenerator()
        {
            // Finalizer path passes false, so subclasses must not touch managed objects when
            // disposing is false.
            Dispose(false);
        }
		#endregion // Constructor

		#region Abstract Methods

        public abstract string Extension { get; }
        public abstract string MimeType { get; }
		public abstract void WriteHeader( bool writeResponseTag );
		public abstract void WriteDetail( System.Data.DataSet dataSet );
		public abstract void WriteParameters();
		public abstract void WriteFooter( bool writeResponseTag );
        public abstract void WriteTicket(string ticket);
        public abstract void WriteException(Exception ex);
		public abstract void WriteRaw( string text );
        public abstract void End();

        #endregion //  Abstract Methods

        #region Properties

        public Configuration.AtomData Atom
        {
            get { return atom; }
            set { atom = value; }
        }

        public Configuration.ServiceProviderData Service
        {
            get { return service; }
            set { service = value; }
        }

        public IBriteZaContext Context
        {
            get { return context; }
        }

        #endregion //  Properties

        #region Methods

        /// <summary>
        /// Stores the context and sets the response content type from the subclass MimeType, which
        /// therefore must be ready before Start is called.
        /// </summary>
        public virtual void Start(IBriteZaContext context)
        {
            this.context = context;
            this.context.ContentType = MimeType;
        }

        #region IDisposable Members

        /// <summary>
        /// Releases all resources used by this <see cref="BaseGenerator"/>.
        /// </summary>
        public void Dispose()
        {
            // Managed cleanup runs here; the finalizer is then suppressed so Dispose(false) does
            // not run a second time.
            Dispose(true);

            // CA1816: Dispose methods should call SuppressFinalize
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="BaseGenerator"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion

        #endregion //  Methods
    }
}
