/*
 * Explicit values 1 to 48 with gaps, so 0 is no member and the default value has no name.
 */
namespace SysaVo.Models
{
    public enum DialogScheduleWarningsEnum
    {
        UmaHora = 1,
        DuasHoras = 2,
        QuatroHoras = 4,
        OitoHoras = 8,
        UmDia = 24,
        DoisDias = 48
    }
}
