/*
 * Describes a book lookup reply: one result object with status, cover image, title, both ISBN
 * forms, quantity limits, a PriceInfo of prices, edition data and binding. Initializers give each
 * new Result a quantity and condition of 1 and edition multipliers of 0.3 and 0.25. These values
 * stay unless other values are assigned.
 */
using AKJson;
using Utils;

namespace Misalio
{
	[Serializable(SerializableModes.LowerCaseFirst)]
	public class BookInfoResponse
	{
		[Serializable]
		public Result result;

		[Serializable(SerializableModes.LowerCaseFirst)]
		public class Result
		{
			public string status { get; set; }
			public string image { get; set; }
			public string title { get; set; }
			public string isbn10 { get; set; }
			public string isbn13 { get; set; }
			public int max_quantity { get; set; }
			/// <summary>
			/// Unlike the string text in the other responses, text here holds three price tiers:
			/// Average, Good and New.
			/// </summary>
			public PriceInfo text { get; set; }
			public int quantity { get; set; } = 1;
			public int condition { get; set; } = 1;
			public int edition { get; set; }
			public EditionPriceMultiplier edition_price_multiplier { get; set; } = new EditionPriceMultiplier()
			{
				international = 0.3,
				teacher = 0.25,
			};
			public int level { get; set; }
			public double price_next_level { get; set; }
			public string binding { get; set; }

			public string GetBookCover()
			{

				// Null and empty binding both fall through, so a binding of "" yields "-".
				if (!string.IsNullOrEmpty(binding)) return binding;
				return "-" ;
			}

			[Serializable(SerializableModes.LowerCaseFirst)]
			public class PriceInfo
			{
				public double Average { get; set; }
				public double Good { get; set; }
				public double New { get; set; }
			}
			[Serializable(SerializableModes.LowerCaseFirst)]
			public class EditionPriceMultiplier
			{
				public double international { get; set; }
				public double teacher { get; set; }
			}
		}
	}
}
