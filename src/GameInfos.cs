/*
 * Collects every GameInfoBase under this object once in Awake, inactive ones included, and on each
 * OnGUI pass, while IsDraw is true, draws their texts and colors as one list anchored top-left at
 * TextSize.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameInfos : MonoBehaviour
{

	public float TextSize;

	void Awake()
	{
		infos_ = GetComponentsInChildren<GameInfoBase>(true);
	}

	void OnGUI()
	{
		if (infos_ == null)
		{
			return;
		}

		if(IsDraw == false)
		{
			return;
		}

		List<string> infos = new List<string>();
		List<Color> colors = new List<Color>();

		foreach (GameInfoBase element in infos_)
		{
			// Skipped entries add neither a text nor a color, so both lists stay index-aligned.
			if (element == null)
			{
				continue;
			}

			infos.Add( element.getInfo() );
			colors.Add( element.getNowColor() );
		}



		DebugDrawStrings.draw( infos.ToArray() , colors.ToArray() ,TextSize,DebugDrawStrings.eAnchor.LTop);
	}

	public bool IsDraw = true;

	private GameInfoBase[] infos_;
}
