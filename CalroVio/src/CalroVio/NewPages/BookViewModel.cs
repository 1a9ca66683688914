/*
 * Immutable view data for the book dialog: it parses both ISBN strings once and builds two price
 * display strings.
 */
using Utils;

namespace CalroVio.NewPages
{
	public class BookViewModel
	{
		public string ImageUrl { get; }
		public string Title { get; }
		public ISBN ISBN13 { get; }
		public ISBN ISBN10 { get; }
		public string Price { get; }
		public string YouEarnText { get; }

		public BookViewModel(string imageUrl, string title, string isbn13, string isbn10, double price)
		{
			ImageUrl = imageUrl;
			Title = title;
			ISBN13 = ISBN.Parse(isbn13);
			ISBN10 = ISBN.Parse(isbn10);
			// With price 7.5, Price is "$7.50" and YouEarnText is "You earn $7.50". The decimal
			// separator follows the current culture.
			Price = "$" + price.ToString("0.00");
			YouEarnText = "You earn $" + price.ToString("0.00");
		}
	}
}
