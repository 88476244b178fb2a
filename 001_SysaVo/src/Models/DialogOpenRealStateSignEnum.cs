/*
 * Two options: Emplacado is 0 and the default, DetalhesDoImovel is 1.
 */
namespace SysaVo.Models
{
    public enum DialogOpenRealStateSignEnum
    {
        Emplacado, DetalhesDoImovel
    }
}
