/*
 * Two options: NovoAtendimento is 0 and the default, NovoCompromisso is 1.
 */
namespace SysaVo.Models
{
    public enum DialogCustomerServiceScheduleEnum
    {
        NovoAtendimento, NovoCompromisso
    }
}
