/*
 * License kinds stored as int; UnLicensed is 0 and so is the default, and two further values sit
 * at 99 and 100.
 */
using sessioninterfaces;


namespace sessioninterfaces
{
	public enum LicenseType : int
	{
        Free        = 1,
        Commercial  = 2,
        Enterprise  = 3,
        UnLicensed  = 0,
        OldGeneration = 99,
        Canceled = 100
	}
}
