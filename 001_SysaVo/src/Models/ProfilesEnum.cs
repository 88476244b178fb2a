namespace SysaVo.Models
{
    /// <summary>
    /// No member is 0 or 5, so the default value matches no profile.
    /// </summary>
    public enum ProfilesEnum
    {
        ProprietarioAnuncios = 6,
        ProprietarioContratos = 1,
        Inquilino = 2,
        Fiador = 4,
        Beneficiario = 3,
        Proprietario = ProprietarioContratos,
        Dependente = 7,
        Imobiliaria = 8,
        Landlord = ProprietarioContratos,
        Tenant = Inquilino,
        Authorized = Beneficiario,
        Supplier = Fiador,
        Auditor = 9
    }
}
