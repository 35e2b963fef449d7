/*
 * Each frame sets the widget's width to the distance from its own origin to the right edge of the
 * UI camera's screen rect, in its local space, and refreshes the parent progress bar when that
 * width changes.
 */
using UnityEngine;

/// <summary>
/// 适应于不同屏幕比例的标刻度文本
/// </summary>

//使用注意，挂脚本对象一定只能是progress bar
//左界锚在0，右界不用管,刻度自动右对齐屏幕
public class ZLRightAlign : MonoBehaviour {
	private UIWidget host;
	private Camera uiCamera;
	private UIProgressBar progressBar;
	private int oldWidth;
	// Use this for initialization
	void Start () {
		host = GetComponent<UIWidget> ();
		if(uiCamera == null)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
		progressBar = NGUITools.FindInParents<UIProgressBar> (gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		if(host == null)
		{
			return;
		}

		if(uiCamera == null)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
		
		Rect rect = uiCamera.pixelRect;
		Vector3 alignPos = new Vector3 (rect.xMax, 0f, 0f);
		alignPos = uiCamera.ScreenToWorldPoint (alignPos);
		Vector3 localAlignPos = transform.InverseTransformPoint (alignPos);

		// Truncated to int; oldWidth starts at 0, so the first non-zero width is always applied.
		int newWidth = (int)localAlignPos.x;
		if(newWidth != oldWidth) 
		{
			oldWidth = newWidth;
			host.width = newWidth;

			//刷新
			if(progressBar != null)
			{
				progressBar.ForceUpdate();
			}
		}
	}
}
