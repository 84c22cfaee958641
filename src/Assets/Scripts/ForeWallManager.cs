/*
 * Hides the fore walls when the fire is behind them. Each frame it averages the positions of the
 * burning objects, and if any registered wall reports that point inbound, every wall gets a target
 * alpha of 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ForeWallManager : SingletonBehavior<ForeWallManager>
{
		private List<ForeWallControl> m_foreWalls;

		protected override void Awake ()
		{
				base.Awake ();
				m_foreWalls = new List<ForeWallControl> ();
		}

		public void UpdateForeWall (ForeWallControl fwc, bool isAdding)
		{
				if (fwc != null) {
						if (isAdding && !m_foreWalls.Contains (fwc)) {
								m_foreWalls.Add (fwc);
						} else if (!isAdding && m_foreWalls.Contains (fwc)) {
								m_foreWalls.Remove (fwc);
						}
				}
		}

		private void Update ()
		{
				List<FlammableObjectControl> fires = SingletonBehavior<FlammableManager>.Instance.GetOnFireObjects ();
				// With no fires there is nothing to average, and this also avoids dividing by
				// zero.
				if (fires.Count == 0)
						return;

				Vector2 avgFirePosition = Vector2.zero;
				foreach (FlammableObjectControl fo in fires) {
						avgFirePosition.x += fo.transform.position.x;
						avgFirePosition.y += fo.transform.position.y;
				}
				avgFirePosition /= fires.Count;

				bool inbound = false;
				foreach (ForeWallControl fwc in m_foreWalls) {
						inbound |= fwc.IsInbound (avgFirePosition);
				}

				if (inbound) {
						foreach (ForeWallControl fwc in m_foreWalls) {
								fwc.SetTargetAlpha (0f);
						}
				}
		}
}
