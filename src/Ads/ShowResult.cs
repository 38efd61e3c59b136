/*
 * The three outcomes an ad display can report: failed, skipped or finished.
 */
using UnityEngine;
using EasyMobile;
using UnityEngine.Events;

namespace Ads
{
public enum ShowResult
{
    Failed,
    Skipped,
    Finished
}
}
