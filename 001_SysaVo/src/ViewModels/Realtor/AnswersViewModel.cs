/*
 * Loads two lists of canned answers, the user's own and the department's, and numbers each one.
 * The user can filter, pick, edit, delete or add answers. Init fills the private master arrays
 * myAns and departmentAns. The bound MyAnswers and DepartmentAnswers are copies or filtered
 * subsets of those arrays, rebuilt by Search whenever SearchText changes. Picking an answer sends
 * its text through MessagingCenter and closes the modal. Editing and adding call Init again to
 * reload from the server, and so does a delete that gets a result.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Services;
using SysaVo.Views.Realtor;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    public partial class AnswersViewModel : BaseViewModel
    {
        [ObservableProperty]
        private JArray myAnswers;

        [ObservableProperty]
        private JArray departmentAnswers;
        /// <summary>
        /// This backing field is written by hand so that the setter can run Search on every change
        /// of the text.
        /// </summary>
        string _searchText;
        [ObservableProperty]
        bool hasAnswers = true;

        /// <summary>
        /// These are the unfiltered lists from the last successful load. Search filters from these,
        /// never from the bound properties.
        /// </summary>
        JArray myAns;
        JArray departmentAns;

        public string SearchText { get => _searchText;
            set {
                SetProperty(ref _searchText, value);
                Search();
            } }


        public Command SearchCommand { get; }
        public Command<JObject> ChooseAnswerCommand { get; }
        public Command<JObject> EditCommand { get; }
        public Command<JObject> DeleteCommand { get; }
        public Command NewAnswerCommand { get; }

        public AnswersViewModel()
        {
            SearchCommand = new Command(Search);
            ChooseAnswerCommand = new Command<JObject>(ChooseAnswer);
            EditCommand = new Command<JObject>(Edit);
            DeleteCommand = new Command<JObject>(Delete);
            NewAnswerCommand = new Command(NewAnswer);
        }
        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                JObject result = await ApiRequest.CustomerServiceRealtorAnswers(User);

                if (result != null)
                {
                    // Each array is re-parsed from the string form of its result field.
                    myAns = JArray.Parse(result["minhas"].ToString());

                    // This adds a 1-based position nro to each item, so three answers get 1, 2 and
                    // 3. Department answers restart at 1.
                    int number = 1;
                    foreach (JToken item in myAns)
                    {
                        item["nro"] = number;
                        number++;
                    }

                    departmentAns = JArray.Parse(result["departamento"].ToString());

                    number = 1;
                    foreach (JToken item in departmentAns)
                    {
                        item["nro"] = number;
                        number++;
                    }

                    // Here the bound properties take the master arrays themselves; only Search
                    // swaps in copies.
                    MyAnswers = myAns;
                    DepartmentAnswers = departmentAns;
                }

                // If the request returns null, the previous lists stay and the flag is computed
                // from them.
                HasAnswers = (MyAnswers != null && MyAnswers.Count > 0) || (DepartmentAnswers != null && DepartmentAnswers.Count > 0);
            });
        }
        void Search()
        {
            // There is nothing to filter until Init has loaded both lists.
            if (myAns == null || departmentAns == null)
                return;

            if (string.IsNullOrWhiteSpace(SearchText))
            {
                // Empty or whitespace text restores copies of the full lists, with their nro
                // numbering intact.
                MyAnswers = new JArray(myAns);
                DepartmentAnswers = new JArray(departmentAns);
            }
            else
            {
                // This is a case-sensitive substring match on resposta: searching "Olá" does not
                // match "olá". Matches keep their original nro.
                var departments = departmentAns.Where(x => x["resposta"].ToString().Contains(SearchText)).ToArray();

                DepartmentAnswers = new JArray(departments);

                var myA = myAns.Where(x => x["resposta"].ToString().Contains(SearchText)).ToArray();

                MyAnswers = new JArray(myA);
            }
        }

        private async void ChooseAnswer(JObject answer)
        {
            await RunTaskAsync(async () =>
            {
                // The answer text is the message payload. AnswersMessage subscribers get it before
                // the modal closes.
                MessagingCenter.Send(answer["resposta"].ToString(), "AnswersMessage");
                await Shell.Current.Navigation.PopModalAsync();
            });
        }

        private async void Edit(JObject answer)
        {
            await RunTaskAsync(async () =>
            {
                var modalPage = new CreateAndEditAnswersPage(answer);
                // The list reloads whenever the editor page disappears, whether or not anything
                // was saved.
                modalPage.Disappearing += (sender, args) => Init();
                await Shell.Current.Navigation.PushModalAsync(modalPage);
            });
        }

        private async void Delete(JObject answer)
        {
            // Nothing is sent unless the user confirms with Sim.
            if (await Shell.Current.DisplayAlert("Remover", "Deseja realmente remover essa resposta?", "Sim", "Não"))
            {
                JObject resultado = null;
                await RunTaskAsync(async () =>
                {
                    // resultado stays null when the request gives no result, and then no reload
                    // happens.
                    resultado = await ApiRequest.CustomerServiceRealtorDeleteAnswer(User, answer);
                });
                // Reloaded once the delete is done; while busy, Init's own load would be dropped.
                if (resultado != null)
                {
                    Init();
                }
            }
        }

        private async void NewAnswer()
        {
            await RunTaskAsync(async () =>
            {
                var modalPage = new CreateAndEditAnswersPage();
                // As with Edit, closing the creation page always triggers a reload.
                modalPage.Disappearing += (sender, args) => Init();
                await Shell.Current.Navigation.PushModalAsync(modalPage);
            });
        }

    }
}
