/*
 * Holds the criteria of a property search as plain settable fields with no logic. It travels as
 * the payload of the home, realtor and select properties filter messages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace SysaVo.Models
{
    public class PropertiesFilter
	{


		public int Action { get; set; }
		public string Categories { get; set; }
		public string Cities { get; set; }
		public string Neighborhoods{ get; set; }
		public string Address { get; set; }
		public string Issuer { get; set; }
		public string Property { get; set; }
		/// <summary>
		/// Prices and areas are kept as strings, while allotment and room counts are ints, so
		/// callers format or parse them themselves.
		/// </summary>
		public string PriceMin { get; set; }
		public string PriceMax { get; set; }
		public string AreaMin { get; set; }
		public string AreaMax { get; set; }
		public int AllotmentMin { get; set; }
		public int AllotmentMax { get; set; }
		public int Bathrooms { get; set; }
		public int Bedrooms { get; set; }
		public int Toilets { get; set; }
		public int Suite { get; set; }
		public int Parking { get; set; }
		public int CategoryType { get; set; } 
		/// <summary>
		/// MortgageValue and Releases start at 0 and Filters starts at 1; the other int fields
		/// start at 0 by language default.
		/// </summary>
		public int MortgageValue { get; set; } = 0;
		public bool CheckLaunches { get; set; }
		public string Reference { get; set; }
		public string PropertiesType { get; set; }
		public int Releases { get; set; } = 0;
		public int Filters { get; set; } = 1;
		public int Sort { get; set; }
		public string ActionText { get; set; }
		public string CategoriesText { get; set; }
		public string CitiesText { get; set; }
		public string NeighborhoodsText { get; set; }
		public string IssuerText { get; set; }
		public string TypeText { get; set; }
		/// <summary>
		/// The price and area labels start as "Ilimitado", while the other text labels start as
		/// null.
		/// </summary>
		public string PriceText { get; set; } = "Ilimitado";
		public string AreaSizeText { get; set; } = "Ilimitado";
		public string SortText { get; set; }

		public PropertiesFilter()
		{
		}


		public List<string> Issuers { get; set; }
		public List<string> Cats { get; set; }
		/// <summary>
		/// Selectedcats starts as an empty collection that raises change notifications, while
		/// Issuers and Cats stay null until they are assigned.
		/// </summary>
		public ObservableCollection<string> Selectedcats { get; set; } = new ObservableCollection<string>();


		
	}
}
