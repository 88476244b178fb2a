/*
 * Gathers the back-end endpoint paths so request code joins them to a base address rather than
 * spelling routes inline. The three base properties are expression-bodied, so each read goes back
 * to WhiteLabelingConfig.Instance and reflects the settings current at that moment, while the
 * paths are fixed at compile time.
 */
namespace SysaVo.Services
{
    /// <summary>
    /// Addresses of the agency's back end. ApiUri, Host and Name come from the white-label
    /// settings. Each path is appended to ApiUri after one slash; it is its own name plus what
    /// the caller appends after it: "?" when a query follows, "/" when path values follow, nothing
    /// when the caller adds its own "?" or posts to it as is.
    /// </summary>
    public static class ApiMap
    {
        /// <summary>
        /// Nothing is cached, so a request built after the settings change goes to the new base;
        /// for example, ContractList/ with the value 7 becomes {ApiUri}/ContractList/7.
        /// </summary>
        public static string ApiUri => WhiteLabelingConfig.Instance.ApiUri;
        /// <summary>
        /// Read separately from ApiUri, so neither value is derived from the other in this class.
        /// </summary>
        public static string Host => WhiteLabelingConfig.Instance.Host;
        /// <summary>
        /// Not a path but the agency name from the same settings, exposed beside the addresses.
        /// </summary>
        public static string Name => WhiteLabelingConfig.Instance.Name;

        // App data
        public const string AppData = "AppData?";
        /// <summary>
        /// Every path is const, so its text is copied into each call site at compile time, and any
        /// assembly using it must be rebuilt to see a change.
        /// </summary>
        public const string CheckUserActive = "CheckUserActive?";
        public const string UserFunctions = "UserFunctions?";
        /// <summary>
        /// With no suffix, the caller either posts to the path unchanged or appends its own query,
        /// so adding '?' here would double the one such a caller adds.
        /// </summary>
        public const string SaveOnline = "SaveOnline";
        public const string AddUserLocation = "AddUserLocation";
        public const string RealStateAddress = "RealStateAddress?";
        public const string UpdateToken = "UpdateToken?";
        public const string ExtractAvailable = "ExtractAvailable";

        // Login, account, profile, LGPD
        public const string LoginGetData = "LoginGetData?";
        /// <summary>
        /// LoginPassword has no suffix while LoginGetData takes a query, so requests to these two
        /// are built in different shapes.
        /// </summary>
        public const string LoginPassword = "LoginPassword";
        public const string Register = "Register";
        /// <summary>
        /// These paths end in '/', so values follow as path segments, e.g. ForgotPassword/{value};
        /// a value containing '/' or '?' changes the route unless the caller escapes it.
        /// </summary>
        public const string ForgotPassword = "ForgotPassword/";
        public const string ForgotPasswordSms = "ForgotPasswordSms/";
        public const string ForgotPasswordEmail = "ForgotPasswordEmail/";
        public const string ChangePassword = "ChangePassword/";
        public const string Logout = "Logout/";
        public const string UserGetFullProfile = "UserGetFullProfile/";
        public const string UserUpdateProfile = "UserUpdateProfile/";
        public const string UserUpdatePicture = "UserUpdatePicture";
        public const string UserGetLGPD = "UserGetLGPD?";
        public const string UserUpdateLGPD = "UserUpdateLGPD";

        // Property search, details and filters
        public const string SearchAndMap = "SearchAndMap?";
        public const string PropertiesById = "PropertiesById";
        /// <summary>
        /// PropertyDetails takes a query while Property takes a path segment, so switching a call
        /// between them also means changing how values are appended.
        /// </summary>
        public const string PropertyDetails = "PropertyDetails?";
        public const string Property = "Property/";
        public const string PropertyFilterCondominium = "PropertyFilterCondominium?";
        public const string PropertyFilterTypes = "PropertyFilterTypes?";
        public const string PropertyFilterNeighbourhoods = "PropertyFilterNeighbourhoods?";
        public const string PropertyFilterCities = "PropertyFilterCities?";

        // New buildings
        public const string NewBuildingsList = "NewBuildingsList?";
        public const string NewBuildingDetails = "NewBuildingDetails?";

        // My properties, contracts, installments, documents, actions, pendencies
        public const string PropertiesSalesAd = "PropertiesSalesAd/";
        /// <summary>
        /// Every path from here to FinancialPendencies ends in '/', so this whole group takes its
        /// values in the route, not the query.
        /// </summary>
        public const string Properties = "Properties/";
        public const string ContractList = "ContractList/";
        public const string ContractDetails = "ContractDetails/";
        public const string ContractInstallmentDetails = "ContractInstallmentDetails/";
        public const string ContractDocuments = "ContractDocuments/";
        public const string ActionList = "ActionList/";
        public const string FinancialPendencies = "FinancialPendencies/";

        // Occurrences and reviews
        public const string OccurrenceList = "OccurrenceList/";
        public const string OccurrenceDetails = "OccurrenceDetails/";
        public const string OccurrenceAddRelease = "OccurrenceAddRelease";
        public const string OccurrenceAddAttachment = "OccurrenceAddAttachment";
        public const string OccurrenceAddParameters = "OccurrenceAddParameters/";
        public const string OccurrenceGetTopics = "OccurrenceGetTopics/";
        public const string OccurrenceGetResponsibles = "OccurrenceGetResponsibles";
        /// <summary>
        /// Unlike its neighbours, which end in '/' or nothing, OccurrenceAdd ends in '?', so its
        /// values go in the query string.
        /// </summary>
        public const string OccurrenceAdd = "OccurrenceAdd?";
        public const string RealtorReview = "RealtorReview";
        public const string ServiceOrderCreate = "ServiceOrderCreate";

        // Customer service, client side
        public const string CustomerServiceClientList = "CustomerServiceClientList?";
        public const string CustomerServiceReleases = "CustomerServiceReleases?";
        public const string CustomerServiceUpdates = "CustomerServiceUpdates?";
        public const string CustomerServiceUserDetails = "CustomerServiceUserDetails?";
        public const string CustomerServiceUserStatus = "CustomerServiceUserStatus?";
        public const string CustomerServiceAddRelease = "CustomerServiceAddRelease?";
        public const string CustomerServiceCloseMotives = "CustomerServiceCloseMotives?";
        /// <summary>
        /// CustomerServiceClose and CustomerServiceUpdateData have no suffix amid query-style
        /// paths, so nothing here prepares a query for them.
        /// </summary>
        public const string CustomerServiceClose = "CustomerServiceClose";
        public const string CustomerServiceData = "CustomerServiceData?";
        public const string CustomerServiceUpdateData = "CustomerServiceUpdateData";
        public const string CustomerServiceRealtors = "CustomerServiceRealtors?";
        public const string CustomerServiceRealtorsDetails = "CustomerServiceRealtorsDetails?";

        // Realtor services
        public const string CustomerServiceList = "CustomerServiceList?";
        public const string CustomerServiceRealtorDetails = "CustomerServiceRealtorDetails?";
        public const string CustomerServiceRealtorAddRelease = "CustomerServiceRealtorAddRelease?";
        public const string CustomerServiceRealtorAnswers = "CustomerServiceRealtorAnswers?";
        /// <summary>
        /// The delete, edit and create answer paths carry no suffix, unlike the answers list above,
        /// which takes a query.
        /// </summary>
        public const string CustomerServiceRealtorDeleteAnswer = "CustomerServiceRealtorDeleteAnswer";
        public const string CustomerServiceRealtorEditAnswer = "CustomerServiceRealtorEditAnswer";
        public const string CustomerServiceRealtorCreateAnswer = "CustomerServiceRealtorCreateAnswer";
        public const string CustomerServiceRealtorNotes = "CustomerServiceRealtorNotes?";
        public const string CustomerServiceRealtorCreateNote = "CustomerServiceRealtorCreateNote";
        public const string CustomerServiceRealtorTemperatures = "CustomerServiceRealtorTemperatures?";
        public const string CustomerServiceRealtorSetTemperature = "CustomerServiceRealtorSetTemperature";
        public const string CustomerServiceMediaTypes = "CustomerServiceMediaTypes?";
        public const string CustomerServiceRealtorCreate = "CustomerServiceRealtorCreate";

        // Schedule, calendar, pre-service
        public const string CustomerServiceCalendarList = "CustomerServiceCalendarList?";
        public const string ScheduleDetails = "ScheduleDetails?";
        public const string ScheduleFinish = "ScheduleFinish";
        public const string ScheduleDelete = "ScheduleDelete?";
        public const string CreateOrEditSchedule = "CreateOrEditSchedule";
        public const string UserList = "UserList?";
        public const string PreServiceDetails = "PreServiceDetails?";
        public const string PreServiceAddRelease = "PreServiceAddRelease?";

        // Realtor properties
        public const string PropertiesRealtorList = "PropertiesRealtorList?";
        public const string PropertyRealtorDetails = "PropertyRealtorDetails?";
        /// <summary>
        /// PropertyLandlords is the only path in this group without '?'.
        /// </summary>
        public const string PropertyLandlords = "PropertyLandlords";
        public const string PropertyFollowUp = "PropertyFollowUp?";
        public const string PropertyHistory = "PropertyHistory?";

        // Clients, captations, signs
        public const string ClientsList = "ClientsList?";
        public const string ClientDetails = "ClientDetails?";
        public const string CaptationList = "CaptationList?";
        public const string CaptationFlows = "CaptationFlows?";
        public const string CaptationCreate = "CaptationCreate";
        public const string RealtorSign = "RealtorSign?";
        public const string RealtorSignFilter = "RealtorSignFilter?";

        // Relative to Host, not ApiUri: the sign page opened in the browser
        public const string RealtorSignOpen = "RealtorSignOpen?";

        // Construction developer leads
        public const string LeadsBuildings = "LeadsBuildings?";
        public const string LeadsFunnel = "LeadsFunnel?";
        public const string LeadsFunnelDisabled = "LeadsFunnelDisabled?";
        /// <summary>
        /// This group takes a query throughout, e.g. LeadsList? followed by the caller's parameter
        /// string.
        /// </summary>
        public const string LeadsList = "LeadsList?";
    }
}
