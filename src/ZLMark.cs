using UnityEngine;

/// <summary>
/// 适应于不同屏幕比例的标刻度文本
/// </summary>

//使用注意，挂脚本对象一定只能是single line label or single line sprite
//设定左界或者右界位置，通过offset设置锚点
//可通过index成员添加第几个刻度
public class ZLMark : MonoBehaviour {

	private UIWidget host;
	private Camera uiCamera;

	public int index;
	public int offset;
	public int maxIndex = 1;
	// Use this for initialization
	void Start () {
		host = GetComponent<UIWidget> ();
		uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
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

		// The right screen edge is converted into the parent's space, the space localPosition
		// uses.
		Rect rect = uiCamera.pixelRect;
		Vector3 alignPos = new Vector3 (rect.xMax, 0f, 0f);
		alignPos = uiCamera.ScreenToWorldPoint (alignPos);
		Vector3 localAlignPos = transform.parent.InverseTransformPoint (alignPos);
		
		Vector3 pos = transform.localPosition;
		// Places the mark index/maxIndex of the way from offset to the screen's right edge: edge
		// 500, offset 100, index 1, maxIndex 4 give 200.
		transform.localPosition = new Vector3 ((localAlignPos.x - offset) * index / maxIndex + offset, pos.y, pos.z);

		//立刻无效避免重复调用
		enabled = false;
	}
}
