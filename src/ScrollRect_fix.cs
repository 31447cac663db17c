/*
 * A ScrollRect whose two overrides only call the base methods.
 */
using UnityEngine;
using UnityEngine.UI;


public class ScrollRect_fix : ScrollRect {

	protected override void LateUpdate ()
	{
		base.LateUpdate();
	}

	public override void Rebuild (CanvasUpdate executing)
	{
		base.Rebuild(executing);

	}

}
