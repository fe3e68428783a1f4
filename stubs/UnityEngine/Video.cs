// Stand-in for UnityEngine.Video (VideoPlayer, VideoClip): plain .NET, written from this project's
// callers. A playing player advances its frame at the clip's frameRate with the player's clock.
using System.Collections.Generic;

namespace UnityEngine.Video
{
	public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }

	public class VideoClip : Object
	{
		public ulong frameCount { get; }
		public double frameRate { get; }
		public uint width { get; }
		public uint height { get; }
		public double length => frameRate > 0 ? frameCount / frameRate : 0;

		public VideoClip (string name, ulong frameCount, double frameRate, uint width = 1280, uint height = 720)
		{
			this.name = name;
			this.frameCount = frameCount;
			this.frameRate = frameRate;
			this.width = width;
			this.height = height;
		}
	}

	public class VideoPlayer : Behaviour
	{
		public delegate void EventHandler (VideoPlayer source);
		public event EventHandler loopPointReached, started, prepareCompleted;

		static readonly List<VideoPlayer> players = new List<VideoPlayer> ();
		static VideoPlayer ()
		{
			Player.EarlyUpdate += () => {
				players.RemoveAll (p => !p);
				foreach (var p in players.ToArray ())
					Player.Guard (p.step);
			};
			Player.Reset += players.Clear;
		}

		VideoClip clipField;
		double clock;          // 播放位置（秒）
		bool woken;
		public bool isPlaying { get; private set; }
		public bool isPrepared { get; private set; }
		public bool isLooping;
		public bool playOnAwake = true;
		public float playbackSpeed = 1;
		public string url;
		public RenderTexture targetTexture;
		public VideoRenderMode renderMode = VideoRenderMode.RenderTexture;
		internal AudioSource audioSource;

		internal override void OnAdded () => players.Add (this);
		internal override Component CloneComponent ()
		{
			var p = (VideoPlayer)base.CloneComponent ();
			p.loopPointReached = p.started = p.prepareCompleted = null;
			p.isPlaying = p.woken = false;
			players.Add (p);
			return p;
		}

		public VideoClip clip {
			get => clipField;
			set {
				if (clipField == value)
					return;
				clipField = value;
				clock = 0;
				isPrepared = false;
			}
		}
		public float frameRate => clipField == null ? 0 : (float)clipField.frameRate;
		public ulong frameCount => clipField == null ? 0 : clipField.frameCount;
		public double length => clipField == null ? 0 : clipField.length;
		public Texture texture => targetTexture;

		// 帧号可设（跳转）；播完停在 frameCount
		public long frame {
			get => clipField == null ? -1 : System.Math.Min ((long)(clock * clipField.frameRate + 1e-6), (long)clipField.frameCount);
			set => clock = clipField == null || clipField.frameRate <= 0 ? 0 : System.Math.Max (0, value) / clipField.frameRate;
		}
		public double time { get => clock; set => clock = System.Math.Max (0, value); }

		public void Prepare ()
		{
			if (clipField == null || isPrepared)
				return;
			isPrepared = true;
			prepareCompleted?.Invoke (this);
		}
		public void Play ()
		{
			if (clipField == null)
				return;
			Prepare ();
			if ((ulong)frame >= frameCount)
				clock = 0;
			if (!isPlaying) {
				isPlaying = true;
				started?.Invoke (this);
			}
		}
		public void Pause () => isPlaying = false;
		public void Stop ()
		{
			isPlaying = false;
			clock = 0;
		}
		public void SetTargetAudioSource (ushort trackIndex, AudioSource source) => audioSource = source;

		// 每帧一步（Player.EarlyUpdate）：playOnAwake，播放时前进一帧的时间，到尾时回环或停止
		void step ()
		{
			if (!isActiveAndEnabled)
				return;
			if (!woken) {
				woken = true;
				if (playOnAwake)
					Play ();
			}
			if (!isPlaying || clipField == null)
				return;
			clock += Time.deltaTime * playbackSpeed;
			if (clock < length)
				return;
			if (isLooping)
				clock = length > 0 ? clock % length : 0;
			else {
				clock = length;
				isPlaying = false;
			}
			loopPointReached?.Invoke (this);
		}
	}
}
