/*
 * Lists three states with implicit values 0, 1 and 2; Start is the default.
 */
namespace SysaVo.Messages
{
    public enum AppStateEnum
    {
        Start,
        Sleep,
        Resume
    }
}
