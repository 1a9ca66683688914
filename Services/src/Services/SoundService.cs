/*
 * Plays a named embedded sound on Android. It copies the sound's bytes into an audio folder under
 * the activity's cache directory and points a MediaPlayer at that file. Only one player is kept,
 * so each call stops and releases the previous sound before starting the new one.
 */
using System.IO;
using Android.Media;

namespace Services
{
	public class SoundService : ISoundService
	{
		private readonly AndroidAppLifecycleService _lifecycleService;
		private readonly EmbeddedResourceService _embeddedResourceService;
		private MediaPlayer _mediaPlayer;

		public SoundService(AndroidAppLifecycleService lifecycleService, EmbeddedResourceService embeddedResourceService)
		{
			_lifecycleService = lifecycleService;
			_embeddedResourceService = embeddedResourceService;
		}

		public void PlaySound(string name)
		{
			//get it from Embedded resource into cache
			var cacheDir = _lifecycleService.Activity.CacheDir.AbsolutePath;
			var folder = Path.Combine(cacheDir, "audio");
			if (!Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}
			var file = Path.Combine(folder, name);
			
			var bytes = _embeddedResourceService.GetBytes(name);
			// Unknown names return here, leaving any playing sound untouched.
			if (bytes == null)
			{
				return;
			}
			File.WriteAllBytes(file, bytes);

			//play it...
			_mediaPlayer?.Stop();
			_mediaPlayer?.Release();
			_mediaPlayer = new MediaPlayer();
			_mediaPlayer.Reset();
			_mediaPlayer.SetDataSource(file);
			_mediaPlayer.Prepare();
			_mediaPlayer.Looping = false;
			_mediaPlayer.Start();
			_mediaPlayer.SetVolume(1, 1); //main volume = max    
		}

	}

}
