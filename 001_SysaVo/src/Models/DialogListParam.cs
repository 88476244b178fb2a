/*
 * Selects one of nineteen dialog lists, numbered 0 to 18 in declaration order.
 */
namespace SysaVo.Models
{
    public enum DialogListParam
    {
        RealStateSign, PropertyOptions, MyPropertiesReports, 
        InstallmentReports, Attachment, CustomerServiceDetails, 
        BankSlipPix,CustomerServiceSchedule, MyPropertiesSalesItem, 
        LeadsDetailsActions, GalleryDownload,
        MyProperties, Captation, PropertiesOrder,
        CustomerServiceFilter, CustomerServiceCloseMotive, Temperature,
        ScheduleWarnings1st, ScheduleWarnings2nd,
        /// <summary>
        /// Alias of CustomerServiceSchedule (value 7), so a switch cannot list both names as cases,
        /// and ToString may return either name.
        /// </summary>
        ActionOptions = CustomerServiceSchedule
    }
}
