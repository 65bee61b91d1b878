/*
 * Holds a private Image field and defines no behavior.
 */
#region

using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Assets.Scripts.Game
{
	internal class KernelSpawnHighlighter : MonoBehaviour
	{
		private Image _image;
	}
}
