/*
 * Calls BaseModel directly against the back end the collection fixture runs, and counts the texts
 * sent on the "alert" message. A successful GET returns its data with no alert. A refused login
 * returns an object whose visible error field SendMessage turns into one alert. A refused form
 * post returns null and raises its own alert.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SysaVo.Models;
using Xamarin.Forms;
using Xunit;

namespace SysaVo.Tests
{
    /// <summary>
    /// The envelope rules of BaseModel against the back end's stand-in.
    /// </summary>
    [Collection("App")]
    public class BackEndTests
    {
        [Fact]
        public async Task EnvelopeGivesTheResultOrShowsTheRefusal()
        {
            var alerts = new List<string>();
            // Each alert adds one entry, so the count shows which of the three requests raised
            // one. The subscription is removed at the end so that later tests do not add to this
            // list.
            MessagingCenter.Subscribe<string, string>(this, "alert", (sender, text) => alerts.Add(text));
            var request = new BaseModel();

            var known = await request.GetWithReturn("LoginGetData?cpf_cnpj=123.456.789-09&debug=False&ip=");
            Assert.Equal("Ana Beatriz Souza", (string)known["nome"]);
            Assert.Empty(alerts);

            var wrong = await request.Post<JObject>("LoginPassword", new JObject { ["cpf_cnpj"] = "123.456.789-09", ["senha"] = "errada" }.ToString());
            Assert.True(JObjectHelperVisible(wrong["msgErroLogin"]));
            request.SendMessage(wrong);
            Assert.Single(alerts);

            var refused = await request.PostFormWithReturn("Register", new Dictionary<string, string> { ["nome"] = "Sem Documento" });
            Assert.Null(refused);
            Assert.Equal(2, alerts.Count);
            MessagingCenter.Unsubscribe<string, string>(this, "alert");
        }

        static bool JObjectHelperVisible(JToken token) => Services.JObjectHelper.GetVisibility(token);
    }
}
