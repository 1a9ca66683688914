/*
 * Describes a full-price sell reply: one result with status, image, title, both ISBN forms, a
 * single price, an item count and binding. Each new Result starts with edition multipliers of 0.3
 * and 0.25 unless they are replaced.
 */
using AKJson;
using Utils;

namespace Misalio
{
	[Serializable(SerializableModes.LowerCaseFirst)]
	public class FullPriceSellResponse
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
			/// <summary>
			/// A single price value here, where the book lookup reply has three price tiers.
			/// </summary>
			public double price { get; set; }
			public int items_count { get; set; }
			public EditionPriceMultiplier edition_price_multiplier { get; set; } = new EditionPriceMultiplier()
			{
				international = 0.3,
				teacher = 0.25,
			};
			public string binding { get; set; }

			public string GetBookCover()
			{

				// Returns binding when it has text; null or empty gives "-".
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
