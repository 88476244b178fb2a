/*
 * Collects three 1 to 5 star grades and a comment for a staff member and sends them with Review.
 * Each grade command parses the star number from its string parameter, stores 0 for anything
 * outside 1 to 5, and sets the matching label from NoteText. SendReview refuses to send while any
 * grade is 0. Otherwise it writes the grades and the trimmed comment into Review, posts it, and
 * closes the page only when the server answered.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Services;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// Rates a staff member's service from 1 to 5 stars on efficiency, response time and
    /// courtesy, with an optional comment. Review carries the ids the server needs and the
    /// person's name and photo.
    /// </summary>
    public partial class RealtorReviewViewModel : BaseViewModel
    {
        public JObject Review { get; }

        /// <summary>
        /// 0 means not yet graded; the same holds for the other two grades.
        /// </summary>
        [ObservableProperty]
        private int efficiencyNote;

        [ObservableProperty]
        private int responseTimeNote;

        [ObservableProperty]
        private int warmthNote;

        [ObservableProperty]
        private string efficiencyDescription = "";

        [ObservableProperty]
        private string responseTimeDescription = "";

        [ObservableProperty]
        private string warmthDescription = "";

        [ObservableProperty]
        private string description;

        public Command ReviewEfficiencyCommand { get; }
        public Command ReviewResponseTimeCommand { get; }
        public Command ReviewWarmthCommand { get; }
        public Command SendReviewCommand { get; }

        public RealtorReviewViewModel(JObject review)
        {
            Review = review;
            // The parameter is the star number as text, such as "4", which sets EfficiencyNote to
            // 4 and its label to "Bom".
            ReviewEfficiencyCommand = new Command<string>(note =>
            {
                EfficiencyNote = Note(note);
                EfficiencyDescription = NoteText(EfficiencyNote);
            });
            ReviewResponseTimeCommand = new Command<string>(note =>
            {
                ResponseTimeNote = Note(note);
                ResponseTimeDescription = NoteText(ResponseTimeNote);
            });
            ReviewWarmthCommand = new Command<string>(note =>
            {
                WarmthNote = Note(note);
                WarmthDescription = NoteText(WarmthNote);
            });
            SendReviewCommand = new Command(SendReview);
        }

        private static int Note(string note)
        {
            // A value TryParse cannot read becomes 0, so "abc", "0" and "6" all give 0, the same
            // as no grade.
            int.TryParse(note, out int value);
            return value < 1 || value > 5 ? 0 : value;
        }

        /// <summary>
        /// 0 and any other value outside 1 to 5 give an empty label, matching the initial
        /// descriptions.
        /// </summary>
        public static string NoteText(int note)
        {
            switch (note)
            {
                case 1: return "Péssimo";
                case 2: return "Ruim";
                case 3: return "Regular";
                case 4: return "Bom";
                case 5: return "Ótimo";
                default: return "";
            }
        }

        private async void SendReview()
        {
            // 0 is the unset value from Note, so this also catches a grade tapped with an invalid
            // parameter.
            if (EfficiencyNote == 0 || ResponseTimeNote == 0 || WarmthNote == 0)
            {
                await Shell.Current.DisplayAlert("Atenção", "Dê uma nota de 1 a 5 estrelas para cada item.", "OK");
                return;
            }

            await RunTaskAsync(async () =>
            {
                // Review is changed before the request, so after a failed send it already holds
                // these grades, and the next try overwrites them.
                Review["eficiencia"] = EfficiencyNote;
                Review["tempo_resposta"] = ResponseTimeNote;
                Review["cordialidade"] = WarmthNote;
                // A null comment is sent as an empty string.
                Review["descricao"] = Description?.Trim() ?? "";

                // A refusal is shown by the request itself.
                JObject result = await ApiRequest.RealtorReview(Review);
                // On null the page stays open with the grades kept, so the user can send again.
                if (result == null)
                    return;

                await Shell.Current.DisplayAlert("Avaliação enviada", "Obrigado pela sua avaliação.", "OK");
                await Shell.Current.Navigation.PopAsync();
            });
        }
    }
}
