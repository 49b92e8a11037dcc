using UnityEngine;
using Managers;
using System.Collections;
using System.IO;

[RequireComponent(typeof(AudioSource))]
public class Snapshot : MonoBehaviour {

	public delegate void SnapshotCallback ();
	public event SnapshotCallback OnSnapshotFinished;
	
	Texture2D _snapshot;
	AudioClip _snapFx;
	string _imageName = "snapshot";

	// Use this for initialization
	void Start () 
	{
		_snapFx = (AudioClip)Resources.Load("Soundfx/cameraSnap", typeof(AudioClip));
	}
	
	public void Capture () 
	{
		Capture (Screen.width);
	}

	public void Capture (int width)
	{
		StartCoroutine (Snap (width));
	}
	
	public Texture2D GetTexture ()
	{
		return _snapshot;		
	}
	
	IEnumerator Snap (int width)
	{
		// ReadPixels needs the finished frame, so capture waits until rendering is done.
		yield return new WaitForEndOfFrame ();
		
		var w = Screen.width;
		var h = Screen.height;
		
		// The previous snap's texture is released before its replacement is made.
		if (_snapshot) { Destroy (_snapshot); }
		// The texture is always full screen size, and any requested width is applied afterwards.
		_snapshot = new Texture2D (w, h, TextureFormat.RGB24, false);

		// RequireComponent guarantees the AudioSource this plays through.
		if (_snapFx) { audio.PlayOneShot (_snapFx); }

		_snapshot.ReadPixels (new Rect (0, 0, w, h), 0, 0);
		
		_snapshot.Apply ();
		
		// Only downscales, and never below 50 pixels wide. For example, 1920x1080 at width 640
		// gives 640x360.
		if (width < w) { // then we do need to resize
			var ws = Mathf.Clamp (width, 50, w);
			var hs = Mathf.CeilToInt ((float)ws / w * h);
			
			TextureScale.Point (_snapshot, ws, hs);
		}
		
		// Let's also save this snap as a local file
		SaveAsPNG (_snapshot);
		
		// We use the JPGEncoder to avoid slow down on the main thread
		StartCoroutine (SaveAsJPEG (_snapshot));
		
		// Fires after the PNG is written but before the JPEG coroutine finishes.
		IssueCallback ();
	}
	
	void IssueCallback ()
	{
		if (OnSnapshotFinished != null) {
			OnSnapshotFinished ();
		}
	}
	
	IEnumerator SaveAsJPEG (Texture2D texture)
	{
		JPGEncoder encoder = new JPGEncoder (texture, 90);
		
		while (!encoder.isDone) {
			yield return null;
		}
		
		// Written one folder above the data path under a fixed name, so each capture overwrites
		// the last.
		File.WriteAllBytes (Application.dataPath + "/../" + _imageName + ".jpg", encoder.GetBytes ());

		Manager.Debug.Display (Application.dataPath + "/../" + _imageName + ".jpg");
	}
	
	void SaveAsPNG (Texture2D texture)
	{
		byte[] bytes = texture.EncodeToPNG ();
		
		File.WriteAllBytes (Application.dataPath + "/../" + _imageName + ".png", bytes);	

		Manager.Debug.Display (Application.dataPath + "/../" + _imageName + ".png");
	}
}
