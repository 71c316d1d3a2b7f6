/// <summary>
/// Ten achievement identifier constants, each a lower-case snake_case field holding an upper-case
/// string that begins with ACHIEVEMENT_ID_. Being const, the strings are inlined into calling code
/// at compile time, so a changed value reaches callers only when they are rebuilt.
/// </summary>
public static class GPGSids
{
	public const string achievement_all_star_crew = "ACHIEVEMENT_ID_ALL_STAR_CREW";
	public const string achievement_sniffer_dog = "ACHIEVEMENT_ID_SNIFFER_DOG";
	public const string achievement_high_flyer = "ACHIEVEMENT_ID_HIGH_FLYER";
	public const string achievement_pro_pilot = "ACHIEVEMENT_ID_PRO_PILOT";
	public const string achievement_gold_standard = "ACHIEVEMENT_ID_GOLD_STANDARD";
	public const string achievement_first_steps = "ACHIEVEMENT_ID_FIRST_STEPS";
	public const string achievement_boot_camp = "ACHIEVEMENT_ID_BOOT_CAMP";
	public const string achievement_close_call = "ACHIEVEMENT_ID_CLOSE_CALL";
	public const string achievement_ship_it = "ACHIEVEMENT_ID_SHIP_IT";
	public const string achievement_final_form = "ACHIEVEMENT_ID_FINAL_FORM";
}
