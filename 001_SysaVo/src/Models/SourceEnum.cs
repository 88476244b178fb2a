/*
 * Explicit values 1 and 2; 0 names no member, so the default is unnamed.
 */
namespace SysaVo.Models
{
    public enum SourceEnum
    {
        Cliente = 1,
        Funcionario = 2
    }
}
