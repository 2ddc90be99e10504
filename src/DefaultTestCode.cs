/*
 * Declares four empty classes that derive from TestBoot_TestBase.
 */
using UnityEngine;

public class DebugMenuTest : TestBoot_TestBase
{
}

public class DebugRequestDisplay : TestBoot_TestBase
{
}

public class DebugGameObjectSetting : TestBoot_TestBase
{
}

public class DebugGameSetting : TestBoot_TestBase
{
}
