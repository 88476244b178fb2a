/*
 * Feeds sample values straight into the converters' Convert method and compares each result with
 * an entry in the running app's resources or with a fixed colour, text or image name.
 */
using System;
using SysaVo.Converters;
using Xamarin.Forms;
using Xunit;

namespace SysaVo.Tests
{
    /// <summary>
    /// The mappings of the converters the pages bind through, with the app's own resources.
    /// </summary>
    [Collection("App")]
    public class ConverterTests
    {
        /// <summary>
        /// The fixture is taken but not used; Resource reads Application.Current, so these checks
        /// need the app that the collection fixture starts.
        /// </summary>
        public ConverterTests(AppFixture app)
        {
        }

        static object Convert(IValueConverter converter, object value, object parameter = null) =>
            converter.Convert(value, typeof(object), parameter, null);

        static object Resource(string key) => Application.Current.Resources[key];

        [Fact]
        public void ColoursFollowTheServersValues()
        {
            var kind = new PropertyKindColorConverter();
            // The test expects kind letters to be matched without regard to case, so "v" still
            // gives the sale colour. An unknown letter such as "X" falls back to TabColor.
            Assert.Equal(Resource("locacao"), Convert(kind, "L"));
            Assert.Equal(Resource("venda"), Convert(kind, "v"));
            Assert.Equal(Resource("empreendimento"), Convert(kind, "E"));
            Assert.Equal(Resource("TabColor"), Convert(kind, "X"));

            var hex = new StringToColorConverter();
            // The test expects hex text with or without the leading '#' to give the same colour,
            // and blank text to give Transparent.
            Assert.Equal(Color.FromHex("#77BE32"), Convert(hex, "77BE32"));
            Assert.Equal(Color.FromHex("#77BE32"), Convert(hex, "#77BE32"));
            Assert.Equal(Color.Transparent, Convert(hex, " "));

            var sign = new NegativeValueToColorConverter();
            // A negative amount maps to the green resource and a positive one to the red, for both
            // decimal and int input.
            Assert.Equal(Resource("GreenAux"), Convert(sign, -10.5m));
            Assert.Equal(Resource("RedAlert"), Convert(sign, 10));
        }

        [Fact]
        public void StarsAndDatesAsThePagesShowThem()
        {
            var stars = new NoteToStarImageConverter();
            // The parameter is the star's position as text: value 3 at position 3 lights the star,
            // value 2 at position 3 leaves it dark, and 0 at position 0 is dark too.
            Assert.Equal("star.png", Convert(stars, 3, "3"));
            Assert.Equal("star_dark.png", Convert(stars, 2, "3"));
            Assert.Equal("star_dark.png", Convert(stars, 0, "0"));

            var date = new DateToTextConverter();
            // The test expects today and tomorrow to come out as words whether or not a time
            // follows, and any other date to show only its day part.
            Assert.Equal("Hoje", Convert(date, DateTime.Now.ToString("dd/MM/yyyy HH:mm")));
            Assert.Equal("Amanhã", Convert(date, DateTime.Now.AddDays(1).ToString("dd/MM/yyyy")));
            Assert.Equal("03/11/2026", Convert(date, "03/11/2026 10:00"));
        }
    }
}
