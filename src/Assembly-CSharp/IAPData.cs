/*
 * Serializable record holding the single Pro flag stored in IAP.data.
 */
using System;
 
[Serializable]
class IAPData{
	public bool UpgradePro;
}
