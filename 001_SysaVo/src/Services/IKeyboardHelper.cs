/*
 * Contract with one method, HideKeyboard, that takes and returns nothing.
 */
namespace SysaVo.Services
{
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }
}
