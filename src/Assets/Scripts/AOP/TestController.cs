/*
 * Creates a 400x400 RenderTexture with a 16-bit depth buffer, renders the VideoPlayer into it and
 * shows it on this object's RawImage.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using almevel;

public class TestController : MonoBehaviour
{
    public VideoPlayer VideoPlayer;
    public  RawImage RawImage;

    void Start ()
    {

        RenderTexture texture = new RenderTexture(400,400, 16);
        VideoPlayer.targetTexture = texture;
        GetComponent<RawImage>().texture = texture;
    }

    void Update () {
		
	}
}
