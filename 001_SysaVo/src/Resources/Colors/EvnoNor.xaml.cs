/*
 * Creating this dictionary runs InitializeComponent, which fills it with the resources declared in
 * its paired XAML.
 */
using Xamarin.Forms;

namespace SysaVo.Resources.Colors
{
	public partial class EvnoNor : ResourceDictionary
	{
		public EvnoNor()
		{
			InitializeComponent();
		}
	}
}
