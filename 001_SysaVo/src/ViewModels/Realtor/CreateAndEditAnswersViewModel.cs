using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Services;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// Creates a standard answer, or edits the one given. AnswersViewModel reloads its lists when
    /// this modal closes.
    /// </summary>
    public partial class CreateAndEditAnswersViewModel : BaseViewModel
    {
        public JObject Answer { get; }

        public bool IsEditing => Answer != null;

        [ObservableProperty]
        private string answerText;

        public Command SaveCommand { get; }

        public CreateAndEditAnswersViewModel(JObject answer = null)
        {
            Answer = answer;
            AnswerText = answer?["resposta"]?.ToString();
            SaveCommand = new Command(Save);
        }

        private async void Save()
        {
            if (string.IsNullOrWhiteSpace(AnswerText))
            {
                await Shell.Current.DisplayAlert("", "Escreva a resposta.", "Ok");
                return;
            }
            await RunTaskAsync(async () =>
            {
                JObject result;
                if (IsEditing)
                {
                    // The edit is sent on a copy, so the list keeps its text if the server refuses.
                    var answer = (JObject)Answer.DeepClone();
                    answer["resposta"] = AnswerText.Trim();
                    result = await ApiRequest.CustomerServiceRealtorEditAnswer(User, answer);
                }
                else
                {
                    result = await ApiRequest.CustomerServiceRealtorCreateAnswer(User, AnswerText.Trim());
                }

                if (result != null)
                {
                    await Shell.Current.Navigation.PopModalAsync();
                }
            });
        }
    }
}
