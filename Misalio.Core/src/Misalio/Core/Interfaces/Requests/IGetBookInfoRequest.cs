/*
 * Describes two kinds of book lookup request, each sent with SendAsync and awaited with WaitAsync.
 * IGetBookInfoRequest is one level of a tiered offer and reports how many copies that level covers
 * and whether a further level exists. IGetBookInfoRequest2 asks for a given count under one
 * condition and reports the count actually answered, which can differ from the count asked for.
 */
using Misalio.Core.Models;
using Misalio.Core.Services;
using System;
using System.Threading.Tasks;
using Utils;

namespace Misalio.Core.Interfaces.Requests
{
    public interface IGetBookInfoRequest
    {
        DateTime ResponseTime { get; }
        string? ErrorOrNull { get; }
        string? ISBN { get; }
        int Level { get; }
        bool FirstInCart { get; }
        Task SendAsync();
        Task WaitAsync();
        int MaxCount { get; }
        bool HasNextLevel { get; }
        BookDescription BookDescription { get; }
        ISBN13 ResponseISBN13 { get; }
        double GetPrice(ConditionTypes condition, EditionTypes edition);
    }

    public interface IGetBookInfoRequest2
    {
        DateTime ResponseTime { get; }
        string? ErrorOrNull { get; }
        bool IsCompleted { get; }
        string ISBN { get; }
        bool FirstInCart { get; }
        ConditionTypes Condition { get; }
        int RequestCount { get; }

        int ResponseCount { get; }
        ISBN13 ResponseISBN13 { get; }
        double GetPrice(EditionTypes edition);

        Task SendAsync();
        Task WaitAsync();
    }


}
