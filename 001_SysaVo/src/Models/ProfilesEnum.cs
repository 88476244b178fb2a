/*
 * Six distinct values (1, 2, 3, 4, 6, 9), with the other names as aliases that compare equal to
 * them; ToString on an aliased value may return any of its names, and 0 has no name.
 */
namespace SysaVo.Models
{
    public enum ProfilesEnum
    {
        ProprietarioAnuncios = 6,
        ProprietarioContratos = 1,
        Inquilino = 2,
        Fiador = 4,
        Beneficiario = 3,
        Proprietario = ProprietarioContratos,
        Dependente = Beneficiario,
        Imobiliaria = ProprietarioAnuncios,
        Landlord = ProprietarioContratos,
        Tenant = Inquilino,
        Authorized = Beneficiario,
        Supplier = Fiador,
        Auditor = 9
    }
}
