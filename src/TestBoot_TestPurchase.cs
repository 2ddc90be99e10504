/*
 * Purchase test screen shown for the Purchase flow; adds nothing to the base.
 */
using UnityEngine;
using Belletra;

public class TestBoot_TestPurchase : TestBoot_TestBase
{
    public TestBoot_TestPurchase()
	{
	}
}
