/*
 * Checks the app's helpers without opening pages: document check digits, the entry mask that
 * switches between the CPF and CNPJ layouts, how server values decide visibility and dates, and
 * favourites stored per user and kind.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SysaVo.Models;
using SysaVo.Services;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xunit;

namespace SysaVo.Tests
{
    public class FoundationTests
    {
        /// <summary>
        /// A CPF passes with or without punctuation and fails on a wrong check digit or all-equal
        /// digits. A CNPJ is checked the same way, and short or null input is invalid.
        /// </summary>
        [Theory]
        [InlineData("529.982.247-25", true)]
        [InlineData("52998224725", true)]
        [InlineData("529.982.247-24", false)]
        [InlineData("111.111.111-11", false)]
        [InlineData("11.222.333/0001-81", true)]
        [InlineData("11.222.333/0001-80", false)]
        [InlineData("1234", false)]
        [InlineData(null, false)]
        public void CpfCnpjCheckDigits(string value, bool valid)
        {
            Assert.Equal(valid, CpfCnpjUtils.IsValid(value));
        }

        [Fact]
        public void CpfMaskTurnsIntoCnpjMaskAndBack()
        {
            var entry = new Entry();
            entry.Behaviors.Add(new MaskedBehavior { Mask = "XXX.XXX.XXX-XX", UnMaskedCharacter = 'X' });

            // Twelve digits, one more than a CPF holds, switch the existing behaviour's mask to
            // the CNPJ layout without adding a second behaviour.
            entry.Text = "112223330001";
            MaskService.ApplyCpfCnpjMask(entry);
            Assert.Equal("XX.XXX.XXX/XXXX-XX", ((MaskedBehavior)entry.Behaviors[0]).Mask);
            Assert.Single(entry.Behaviors);

            // With fewer digits the mask switches back, and the next digit makes the ten digits
            // 1122233301 read 112.223.330-1.
            entry.Text = "11.222.333/0";
            MaskService.ApplyCpfCnpjMask(entry);
            Assert.Equal("XXX.XXX.XXX-XX", ((MaskedBehavior)entry.Behaviors[0]).Mask);
            entry.Text += "1";
            Assert.Equal("112.223.330-1", entry.Text);
        }

        [Fact]
        public void VisibilityAndDatesOfServerValues()
        {
            CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
            Assert.False(JValue.CreateNull().GetVisibility());
            Assert.False(new JValue("null").GetVisibility());
            Assert.False(new JValue("  ").GetVisibility());
            Assert.True(new JValue(0).GetVisibility());
            // The test expects the zero filter to hide "0.00" yet keep "0.0", so it goes by the
            // text and not by the numeric value.
            Assert.False(JObjectHelper.GetVisibilityFilterZero(new JValue("0.00")));
            Assert.True(JObjectHelper.GetVisibilityFilterZero(new JValue("0.0")));
            Assert.Equal("05/03/2024 - 14:30", new JValue("2024-03-05 14:30:00").DateTimeParser());
            Assert.Equal(string.Empty, new JValue("not a date").DateTimeParser());
        }

        [Fact]
        public async Task FavouritesAreKeptPerUserAndKind()
        {
            var user = new JObject { { "id", 77 } };
            SessionService.SetFavorite(new Favorite { Id = "10", UserId = "77", Rent = true });
            // The set and remove calls are not awaited here, so the delays give them time to
            // finish before the searches.
            await Task.Delay(200);
            SessionService.SetFavorite(new Favorite { Id = "11", UserId = "78", Rent = true });
            await Task.Delay(200);

            Assert.True(await SessionService.SearchFavorite(new Favorite { Id = "10", UserId = "77", Rent = true }));
            // A favourite is matched on id, user and kind, so the same id marked as not a rental
            // is not found. GetFavorites returns only user 77's entry.
            Assert.False(await SessionService.SearchFavorite(new Favorite { Id = "10", UserId = "77", Rent = false }));
            Assert.Single(await SessionService.GetFavorites(user));

            SessionService.RemoveFavorite(new Favorite { Id = "10", UserId = "77", Rent = true });
            await Task.Delay(200);
            Assert.False(await SessionService.SearchFavorite(new Favorite { Id = "10", UserId = "77", Rent = true }));
            Assert.Empty(await SessionService.GetFavorites(user));
        }
    }
}
