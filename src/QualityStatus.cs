/// <summary>
/// Keeps one global quality level, NONE by default; GetStatus calls CheckStatus, whose body is
/// empty, and returns the stored value.
/// </summary>
public static class QualityStatus
{
	public enum iPhoneQuality{
		iOS_1G,
		iOS_3GS,
		iOS_A5,
		NONE
	};
	
	public static iPhoneQuality globalQuality = iPhoneQuality.NONE;
	
	public static void CheckStatus(){
	}
	
	public static iPhoneQuality GetStatus(){
		CheckStatus();
		return globalQuality;
	}
}
