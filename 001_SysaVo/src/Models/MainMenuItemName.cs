/*
 * Fourteen items whose explicit values cover 0 to 13 once each, declared out of numeric order;
 * Leads (0) is the default.
 */
namespace SysaVo.Models
{
    public enum MainMenuItemName
    {
        Anuncios = 1,
        Contratos = 2,
        Beneficiario = 7,
        Inquilino = 3,
        Fiador = 6,
        Ocorrencias = 5,
        Lancamentos = 8,
        Leads = 0,
        Negociacoes = 4,
        Notificacoes = 12,
        EditarPerfil = 9,
        AparelhoConta = 11,
        InformacoesImobiliaria = 13,
        Sair = 10
    }
}
