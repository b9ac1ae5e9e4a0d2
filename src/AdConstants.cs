/// <summary>
/// Numeric codes for ad network queue order and for a banner network.
/// </summary>
public enum AdNetworkQueueType {
	RoundRobin = 01,
	Priority = 02
}

public enum AdNetworkTypeBanner {
	ADMOBBANNER = 28
}
