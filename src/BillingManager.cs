using UnityEngine;

/// <summary>
/// Carries no behaviour.
/// </summary>
public class BillingManager : MonoBehaviour
{
}
