/*
 * An empty service contract that declares no members to implement.
 */
namespace Services
{
    public interface ICopyPasteService
    {
    }
}
