/*
 * A book edition the app can name; only the current edition is defined.
 */
namespace Misalio.Core.Models
{
    public enum EditionTypes
    {
        CurrentEdition
    }
}
