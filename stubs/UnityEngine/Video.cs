// Stand-in for UnityEngine.Video (VideoPlayer, VideoClip): plain .NET, written from this project's
// callers. A playing player advances its frame at the clip's frameRate with the player's clock.
using System.Collections.Generic;

namespace UnityEngine.Video
{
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
		public bool playOnAwake = true;
		public RenderTexture targetTexture;
		internal AudioSource audioSource;

		internal override void OnAdded () => players.Add (this);
		internal override Component CloneComponent ()
		{
			var p = (VideoPlayer)base.CloneComponent ();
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
			}
		}
		public float frameRate => clipField == null ? 0 : (float)clipField.frameRate;
		public ulong frameCount => clipField == null ? 0 : clipField.frameCount;
		public double length => clipField == null ? 0 : clipField.length;

		// 帧号可设（跳转）；播完停在 frameCount
		public long frame {
			get => clipField == null ? -1 : System.Math.Min ((long)(clock * clipField.frameRate + 1e-6), (long)clipField.frameCount);
			set => clock = clipField == null || clipField.frameRate <= 0 ? 0 : System.Math.Max (0, value) / clipField.frameRate;
		}

		public void Play ()
		{
			if (clipField == null)
				return;
			if ((ulong)frame >= frameCount)
				clock = 0;
			isPlaying = true;
		}
		public void Pause () => isPlaying = false;
		public void Stop ()
		{
			isPlaying = false;
			clock = 0;
		}
		/// <summary>
		/// trackIndex is ignored, so one source serves every track.
		/// </summary>
		public void SetTargetAudioSource (ushort trackIndex, AudioSource source) => audioSource = source;

		// 每帧一步（Player.EarlyUpdate）：playOnAwake，播放时前进一帧的时间，到尾时停在最后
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
			clock += Time.deltaTime;
			// Reaching the end always stops playback here; there is no isLooping and no
			// loopPointReached event, unlike Unity's VideoPlayer.
			if (clock >= length) {
				clock = length;
				isPlaying = false;
			}
		}
	}
}
