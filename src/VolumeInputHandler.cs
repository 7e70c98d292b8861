/*
 * The game's input module: while bCanHandleInput is false (a screen is changing), no input reaches
 * the interface.
 */
using UnityEngine.EventSystems;

public class VolumeInputHandler : StandaloneInputModule
{
	public bool bCanHandleInput = true;

	public override void Process()
	{
		if(bCanHandleInput)
			base.Process();
	}
}
