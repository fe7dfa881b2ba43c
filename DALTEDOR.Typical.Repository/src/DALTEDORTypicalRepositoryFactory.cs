/*
 * Groups every module behind one object: the constructor creates one instance of each module, and
 * callers reach repositories through properties such as LikesModule.LikesRepository. The factory
 * itself holds no repositories, only the module objects, and has no other members or
 * configuration.
 */
namespace DALTEDOR.Typical.Repository
{
    public class DALTEDORTypicalRepositoryFactory
    {
        public SPReportingModule SPReportingModule { get; private set; }

        public MainPageModule MainPageModule { get; private set; }

        public MainMenuModule MainMenuModule { get; private set; }

        public DocumentStoreModule DocumentStoreModule { get; private set; }

        public DepartmentMainPageModule DepartmentMainPageModule { get; private set; }

        public InternalDocumentsModule InternalDocumentsModule { get; private set; }

        public ContragentsModule ContragentsModule { get; private set; }

        public LikesModule LikesModule { get; private set; }

        public CommentsModule CommentsModule { get; private set; }

        public ReservationsModule ReservationsModule { get; private set; }

        public ReservationsAutoModule ReservationsAutoModule { get; private set; }

        public DepMainPageModule DepMainPageModule { get; private set; }

        public ServRootPageModule ServRootPageModule { get; private set; }

        public WeatherModuleModule WeatherModuleModule { get; private set; }

        /// <summary>
        /// All fourteen modules are created eagerly here, and the private setters keep each
        /// instance fixed for the factory's lifetime. For the modules whose classes appear here,
        /// each repository property builds a new instance on every read, so sharing one factory
        /// does not mean sharing repositories. DepartmentMainPageModule and MainMenuModule are
        /// empty classes, yet they are still constructed.
        /// </summary>
        public DALTEDORTypicalRepositoryFactory()
        {
            SPReportingModule = new SPReportingModule();
            MainPageModule = new MainPageModule();
            MainMenuModule = new MainMenuModule();
            DocumentStoreModule = new DocumentStoreModule();
            DepartmentMainPageModule = new DepartmentMainPageModule();
            InternalDocumentsModule = new InternalDocumentsModule();
            ContragentsModule = new ContragentsModule();
            LikesModule = new LikesModule();
            CommentsModule = new CommentsModule();
            ReservationsModule = new ReservationsModule();
            ReservationsAutoModule = new ReservationsAutoModule();
            DepMainPageModule = new DepMainPageModule();
            ServRootPageModule = new ServRootPageModule();
            WeatherModuleModule = new WeatherModuleModule();
        }
    }
}
