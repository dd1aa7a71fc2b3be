/*
 * Shared constants for dynamic numbers; ShockMoveDistance is a static that can be changed and
 * defaults to 1.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PriviZo.DynamicNumber {
	public class DynamicNumberSetting {
		public const string EffectKey = "EffectBack";
		public static float ShockMoveDistance = 1.0f;
	}
}
