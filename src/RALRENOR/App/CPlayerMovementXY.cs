/*
 * Init finds and stores the scene's COutpostManager, and IsRunningToOutpost exposes a flag that
 * starts false.
 */
using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.App
{
	public class CPlayerMovementXY : MonoBehaviour 
	{
		private COutpostManager OutpostManager;
        private bool _isRunningToOutpost = false;

        public bool IsRunningToOutpost { get { return _isRunningToOutpost; } }

        public	void	Init()
		{
			OutpostManager = FindObjectOfType<COutpostManager>();
		}

		void Update () 
		{
		}

		public void	AdvancePlayer()
		{
		}

		private void UpdateCamera()
		{
		}
	}
}
