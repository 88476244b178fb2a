/*
 * Fetches a follow-up as a JSON object by id through the supplied REST service. Any exception
 * becomes a message dialog plus a null result.
 */
using SysaVo.Controllers.Client;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.ViewModels.Client.Busca;
using SysaVo.ViewModels.Client.Meus_Imoveis;
using SysaVo.Views;
using SysaVo.Views.Client.Busca;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SysaVo.Controllers.Realtor
{
    public class RealtorFollowUpController
    {
        public async Task<JObject> SelectFollowUp(FollowUpRestService followUpRestService, string id)
        {
            try
            {
                return await followUpRestService.GetFollowUp(id);
            }
            catch (Exception ex)
            {
                CustomDialog.CreateDialog(ex.Message).ConfigureAwait(false);
                // Callers must treat null as a failed fetch. The dialog task is started but not
                // awaited, so null returns without waiting for the dialog.
                return null;
            }
        }
    }
}
