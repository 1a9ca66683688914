/*
 * Contract for playing a sound identified by a name string.
 */
namespace Services
{
	public interface ISoundService
	{
		void PlaySound(string name);
	}
}
