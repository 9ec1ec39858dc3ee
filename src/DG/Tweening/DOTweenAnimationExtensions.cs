using UnityEngine;
using UnityEngine.SceneManagement;

namespace DG.Tweening
{
	/// <summary>
	/// Functions that extend Unity classes for DOTween-based animation.
	/// To use these methods you need to add his namespace on top of your class:
	/// using DG.Tweening;
	/// </summary>
	public static class DOTweenAnimationExtensions
	{
        /// <summary>
        /// True when the component is a T or derives from it; a null component gives false.
        /// </summary>
        public static bool IsSameOrSubclassOf<T>(this Component t)
        {
            return t is T;
        }
    }
}
