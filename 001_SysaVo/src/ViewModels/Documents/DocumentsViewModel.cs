/*
 * Loads the document list for a contract, or for a property when the profile is
 * ProprietarioAnuncios. It tidies each entry's format, size and date for display, then exposes the
 * list together with an empty flag. Picking a document opens its URL with the system launcher and
 * then clears the selection, so the same entry can be picked again.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Models;
using SysaVo.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Documents
{
    /// <summary>
    /// A contract's documents (or, for the sale listings profile, a property's); choosing one
    /// opens its URL.
    /// </summary>
    public partial class DocumentsViewModel : BaseViewModel
    {
        /// <summary>
        /// Never null: a missing contract becomes an empty object, which is passed on to the API
        /// calls.
        /// </summary>
        readonly JObject contract;
        readonly int profile;

        [ObservableProperty]
        JArray documents;

        [ObservableProperty]
        JObject selectedDocument;

        /// <summary>
        /// Starts true so the empty-state picture stays hidden while the list loads.
        /// </summary>
        [ObservableProperty]
        bool hasDocuments = true;

        public DocumentsViewModel(JObject contract, int profile)
        {
            this.contract = contract ?? new JObject();
            this.profile = profile;
        }

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                JArray list = null;
                try
                {
                    // The profile picks the endpoint. A failed request is only logged, and the
                    // list then counts as empty, so HasDocuments turns false and the empty-state
                    // picture shows.
                    list = profile == (int)ProfilesEnum.ProprietarioAnuncios
                        ? await ApiRequest.GetPropertyDocuments(contract)
                        : await ApiRequest.GetContractDocuments(contract, profile);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }

                list ??= new JArray();
                foreach (var item in list)
                {
                    // The format falls back to the file's extension, a byte count is shown as KB/MB
                    // and the date as dd/MM/yyyy.
                    if (!JObjectHelper.GetVisibility(item["formato"]) && JObjectHelper.GetVisibility(item["url"]))
                    {
                        item["formato"] = JObjectHelper.GetFileExtension(item["url"]);
                    }
                    // Only numeric sizes are converted; a size that already arrives as text is
                    // left as it is.
                    if (item["tamanho"] != null && (item["tamanho"].Type == JTokenType.Integer || item["tamanho"].Type == JTokenType.Float))
                    {
                        item["tamanho"] = JObjectHelper.GetFileSize(item["tamanho"]);
                    }
                    // Any date text that DateTime.TryParse accepts, under the current culture, is
                    // rewritten. Text it rejects, including a missing date, stays as received.
                    if (DateTime.TryParse($"{item["data"]}", out var date))
                    {
                        item["data"] = date.ToString("dd/MM/yyyy");
                    }
                }

                // Both properties are set inside RunTaskAsync, after every item has been
                // reformatted, so the view never sees raw values.
                Documents = list;
                HasDocuments = list.Count > 0;
            });
        }

        partial void OnSelectedDocumentChanged(JObject value)
        {
            if (value is null)
                return;

            Open(value);
            // Clearing the selection re-enters the change handler with null, which the guard
            // ignores. The reset lets a second tap on the same document raise a change again.
            SelectedDocument = null;
        }

        async void Open(JObject document)
        {
            await RunNavTaskAsync(async () =>
            {
                // A document without a usable url shows an alert instead of calling the launcher.
                if (!JObjectHelper.GetVisibility(document["url"]))
                {
                    await Shell.Current.DisplayAlert("Atenção", "Documento indisponível.", "OK");
                    return;
                }

                try
                {
                    await Launcher.OpenAsync(document["url"].ToString());
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });
        }
    }
}
