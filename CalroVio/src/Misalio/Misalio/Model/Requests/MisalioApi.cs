/*
 * Builds book-info requests that are each initialized once and sent once. SendAsync calls
 * MisalioApi, either directly or through InternetStatusMonitor.Run, and stores the answer. On an
 * exception it records the message and stores a zero-priced placeholder keyed by the requested
 * ISBN. It then completes a TaskCompletionSource, so callers of WaitAsync resume and can read the
 * result through the properties. The order of calls is Init, then SendAsync, and WaitAsync only
 * after SendAsync has started.
 */
using System;
using System.Threading.Tasks;
using Misalio.Core.Interfaces.Requests;
using Misalio.Core.Models;
using Misalio.Core.Services;
using Utils;
using Services;

namespace Misalio.Misalio.Model.Requests;

public class MisalioApiService : Core.Interfaces.IMisalioApiService
{
    /// <summary>
    /// Passes handleNoInternetError as true, so network failures are retried rather than reported
    /// as an error.
    /// </summary>
    public IGetBookInfoRequest2 CreateGetBookInfo2(ISBN isbn, bool firstInCart, int count,
        ConditionTypes condition)
    {
        var request = new GetBookInfoRequest2();
        request.Init(isbn.Value, firstInCart, true, count, condition);
        return request;
    }
    
    /// <summary>
    /// Sets both noTrack and handleNoInternetError to true, and passes the level and first-in-cart
    /// flag through.
    /// </summary>
    public IGetBookInfoRequest CreateGetBookInfo(ISBN isbn, int level, bool firstInCart)
    {
        var request = new GetBookInfoRequest();
        request.Init(isbn.Value, level, true, firstInCart, true);
        return request;
    }

    /// <summary>
    /// Uses level 0, noTrack false and no internet handling, so a network failure ends straight in
    /// ErrorOrNull.
    /// </summary>
    public IGetBookInfoRequest CreateSearch(ISBN isbn, bool firstInCart)
    {
        var request = new GetBookInfoRequest();
        request.Init(isbn.Value, 0, false, firstInCart, false);
        return request;
    }
}

/// <summary>
/// Full price and sell request. Its properties are meaningful only once IsCompleted is true, which
/// SendAsync sets on both success and failure.
/// </summary>
internal class GetBookInfoRequest2 : IGetBookInfoRequest2
{
    // Properties -------------------------------
    public bool IsCompleted { get; private set;  }
    public string ISBN { get; private set;  }
    public bool FirstInCart { get; private set;  }
    public ConditionTypes Condition { get; private set;  }
    public int RequestCount { get; private set;  }
    public DateTime ResponseTime { get; private set; }
    public string? ErrorOrNull { get; private set; }

    // Ext
    public int ResponseCount { get; private set; }
    public ISBN13 ResponseISBN13 { get; private set; }

    // Fields -----------------------------------
    private bool _handleNoInternetError;
    private FullPriceSellResponse.Result _result;

    public double GetPrice(EditionTypes edition)
    {
        return _result.price;
    }

    // Methods ----------------------------------
    public void Init(
        string isbn, 
        bool firstInCart,
        bool handleNoInternetError, 
        int requestCount,
        ConditionTypes condition
    )
    {
        // A non-null ISBN marks the instance as initialized, so a second Init throws.
        if (ISBN != null)
        {
            throw new Exception("Already initialized");
        }

        ISBN = isbn;
        FirstInCart = firstInCart;
        _handleNoInternetError = handleNoInternetError;
        
        RequestCount = requestCount;
        Condition = condition;

        IsCompleted = false;
    }

    private TaskCompletionSource<FullPriceSellResponse.Result> _completion;

    public async Task SendAsync()
    {
        // The completion source doubles as the sent marker, which allows one send per instance.
        if (_completion != null)
        {
            throw new Exception("Already sent");
        }

        _completion = new TaskCompletionSource<FullPriceSellResponse.Result>();
        ErrorOrNull = null;

        try
        {
            if (_handleNoInternetError)
            {
                // Inside Run, HTTP and web exceptions are retried without limit, so only other
                // exceptions reach the catch below.
                _result = await InternetStatusMonitor.Run(async () => 
                    await MisalioApi.GetFullPriceSell(ISBN, RequestCount, Condition, FirstInCart)
                );
            }
            else
            {
                _result = await MisalioApi.GetFullPriceSell(ISBN, RequestCount, Condition, FirstInCart);
            }

            // A parse failure also lands in the catch, which replaces the fetched result with the
            // placeholder.
            ResponseISBN13 = ISBN13.Parse(_result.isbn13);
        }
        catch (Exception exception)
        {
            // Prefers the extracted message, then the exception's own message, then "Unknown".
            ErrorOrNull = exception.ExtractMessage() ?? exception.Message ?? "Unknown";

            // Fields not set here keep their defaults. ResponseISBN13 is not assigned on this
            // path.
            _result = new FullPriceSellResponse.Result
            {
                edition_price_multiplier = new FullPriceSellResponse.Result.EditionPriceMultiplier
                {
                    teacher = 0,
                    international = 0,
                },
                
                image = "",
                title = "",
                isbn13 = ISBN,
                isbn10 = ISBN,
            };
        }

        // These values are stamped on failure too, so the request always ends in a completed
        // state.
        ResponseTime = DateTime.Now;
        ResponseCount = _result.items_count;
        IsCompleted = true;
        _completion.TrySetResult(_result);
    }

    /// <summary>
    /// Depends on SendAsync having created the completion source. Errors are reported through
    /// ErrorOrNull, not through this task.
    /// </summary>
    public Task WaitAsync() => _completion.Task;
}

internal class GetBookInfoRequest : IGetBookInfoRequest
{
    // Properties -------------------------------
    public string ISBN { get; private set;  }
    public int Level { get; private set;  }
    public bool FirstInCart { get; private set;  }
    public DateTime ResponseTime { get; private set; }

    public ISBN13 ResponseISBN13 { get; private set; }
    public string? ErrorOrNull { get; private set; }

    /// <summary>
    /// This is 0 after a failed send, because the placeholder sets max_quantity to 0.
    /// </summary>
    public int MaxCount => _result.max_quantity;

    /// <summary>
    /// A next-level price below 0.01, for example 0.005, counts as having no next level.
    /// </summary>
    public bool HasNextLevel => _result.price_next_level >= 0.01;

    public BookDescription? BookDescription { get; private set; }

    // Fields -----------------------------------
    private bool _noTrack;
    private bool _handleNoInternetError;
    private BookInfoResponse.Result _result;

    /// <summary>
    /// Maps Acceptable to the Average price, Good to Good and New to New, and throws for any other
    /// value. All three prices are 0 after a failure.
    /// </summary>
    public double GetPrice(ConditionTypes condition, EditionTypes edition)
    {
        switch (condition)
        { 
            case ConditionTypes.Acceptable:
                return _result.text.Average;
            case ConditionTypes.Good:
                return _result.text.Good;
            case ConditionTypes.New:
                return _result.text.New;
            default:
                throw new ArgumentOutOfRangeException(nameof(condition), condition, null);
        }
    }

    // Methods ----------------------------------
    public void Init(
        string isbn, 
        int level, 
        bool noTrack,
        bool firstInCart,
        bool handleNoInternetError
    )
    {
        // Same rule as the other request: the first Init fixes the ISBN, and any repeat throws.
        if (ISBN != null)
        {
            throw new Exception("Already initialized");
        }

        ISBN = isbn;
        Level = level;
        _noTrack = noTrack;
        FirstInCart = firstInCart;
        _handleNoInternetError = handleNoInternetError;
    }

    private TaskCompletionSource<BookInfoResponse.Result> _completion;

    public async Task SendAsync()
    {
        // One send per instance, guarded by the completion source.
        if (_completion != null)
        {
            throw new Exception("Already sent");
        }

        _completion = new TaskCompletionSource<BookInfoResponse.Result>();
        ErrorOrNull = null;

        try
        {
            if (_handleNoInternetError)
            {
                // Only non-network exceptions get past Run to the catch below.
                _result = await InternetStatusMonitor.Run(async () => 
                    await MisalioApi.GetBookInfo(ISBN, Level, _noTrack, FirstInCart)
                );
            }
            else
            {
                _result = await MisalioApi.GetBookInfo(ISBN, Level, _noTrack, FirstInCart);
            }

            // A parse failure here also falls back to the placeholder result.
            ResponseISBN13 = ISBN13.Parse(_result.isbn13);
        }
        catch (Exception exception)
        {
            // Uses the same message fallback chain as GetBookInfoRequest2.
            ErrorOrNull = exception.ExtractMessage() ?? exception.Message ?? "Unknown";

            _result = new BookInfoResponse.Result
            {
                max_quantity = 0,
                
                text = new BookInfoResponse.Result.PriceInfo
                {
                    Average = 0,
                    New = 0,
                    Good = 0,
                },
                
                edition_price_multiplier = new BookInfoResponse.Result.EditionPriceMultiplier()
                {
                    teacher = 0,
                    international = 0,
                },
                
                image = "",
                title = "",
                isbn13 = ISBN,
                isbn10 = ISBN,
            };
        }

        // The description is built even on failure so the UI can show the error text next to the
        // ISBN; a number the answer lacks is the one asked for.
        BookDescription = new BookDescription(
            _result.image, 
            _result.title, 
            _result.isbn13 ?? ISBN,
            _result.isbn10 ?? ISBN, 
            _result.GetBookCover(),
            ErrorOrNull
        );

        // Set after the description so that everything is filled in before waiters resume.
        ResponseTime = DateTime.Now;
        _completion.TrySetResult(_result);
    }

    public Task WaitAsync() => _completion.Task;
}
