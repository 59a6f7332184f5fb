/*
 * Static helpers that each turn one game event into a call on LandanoTelemetry.LogEvent. The event
 * name is a fixed string literal. Where the event has parameters, they are copied into a fresh
 * Dictionary<string, string> whose keys are spelled exactly like the parameter names. Every value
 * arrives already as a string, so callers do any number or bool formatting before the call.
 * LevelUp and WatchAdButtonDisplayed carry no parameters and use the LogEvent overload without a
 * dictionary. No method here reads or writes shared state; each call builds its own dictionary and
 * hands it off.
 */
using System.Collections.Generic;
using TelraTia.Telemetry;

public static class Telemetry
{
    public static bool GeneratorVersion3 = true;

    /// <summary>
    /// Event CompleteCustomer (GV3)
    /// </summary>
    public static void CompleteCustomer(string customer_id, string customer_nb, string locked, string likes, string hashtag_completion, string hashtag_completion_accurate, string duration, string nb_item_selected, string nb_unhappy_reaction, string nb_happy_reaction, string nb_very_happy_reaction, string nb_item_level_locked_tapped, string nb_category_premium_locked_tapped, string nb_category_change, string nb_item_overequipped, string nb_remove_used, string reached_new_level, string nb_item_left_menu_tapped, string nb_item_request_menu_tapped, string nb_item_shirts_equipped, string nb_item_jumpers_equipped, string nb_item_dresses_equipped, string nb_item_pants_equipped, string nb_item_skirts_equipped, string nb_item_shorts_equipped, string nb_item_shoes_equipped, string nb_item_boots_equipped, string nb_item_heels_equipped, string nb_item_socks_equipped, string nb_item_hat_equipped, string nb_item_hair_accessories_equipped, string nb_item_glasses_equipped, string nb_item_jewelry_equipped, string nb_item_bags_equipped)
    {
        // A new dictionary is built per call, so two events logged back to back never share a
        // parameter set here. Keys are the 34 parameter names written as literals. Renaming a
        // parameter leaves its logged key unchanged, but editing a key string changes the logged
        // field name. Indexer assignment stores a null argument as a null value instead of
        // throwing.
        var dictionary_data = new Dictionary<string, string>();
        dictionary_data["customer_id"] = customer_id;
        dictionary_data["customer_nb"] = customer_nb;
        dictionary_data["locked"] = locked;
        dictionary_data["likes"] = likes;
        dictionary_data["hashtag_completion"] = hashtag_completion;
        dictionary_data["hashtag_completion_accurate"] = hashtag_completion_accurate;
        dictionary_data["duration"] = duration;
        dictionary_data["nb_item_selected"] = nb_item_selected;
        dictionary_data["nb_unhappy_reaction"] = nb_unhappy_reaction;
        dictionary_data["nb_happy_reaction"] = nb_happy_reaction;
        dictionary_data["nb_very_happy_reaction"] = nb_very_happy_reaction;
        dictionary_data["nb_item_level_locked_tapped"] = nb_item_level_locked_tapped;
        dictionary_data["nb_category_premium_locked_tapped"] = nb_category_premium_locked_tapped;
        dictionary_data["nb_category_change"] = nb_category_change;
        dictionary_data["nb_item_overequipped"] = nb_item_overequipped;
        dictionary_data["nb_remove_used"] = nb_remove_used;
        dictionary_data["reached_new_level"] = reached_new_level;
        dictionary_data["nb_item_left_menu_tapped"] = nb_item_left_menu_tapped;
        dictionary_data["nb_item_request_menu_tapped"] = nb_item_request_menu_tapped;
        dictionary_data["nb_item_shirts_equipped"] = nb_item_shirts_equipped;
        dictionary_data["nb_item_jumpers_equipped"] = nb_item_jumpers_equipped;
        dictionary_data["nb_item_dresses_equipped"] = nb_item_dresses_equipped;
        dictionary_data["nb_item_pants_equipped"] = nb_item_pants_equipped;
        dictionary_data["nb_item_skirts_equipped"] = nb_item_skirts_equipped;
        dictionary_data["nb_item_shorts_equipped"] = nb_item_shorts_equipped;
        dictionary_data["nb_item_shoes_equipped"] = nb_item_shoes_equipped;
        dictionary_data["nb_item_boots_equipped"] = nb_item_boots_equipped;
        dictionary_data["nb_item_heels_equipped"] = nb_item_heels_equipped;
        dictionary_data["nb_item_socks_equipped"] = nb_item_socks_equipped;
        dictionary_data["nb_item_hat_equipped"] = nb_item_hat_equipped;
        dictionary_data["nb_item_hair_accessories_equipped"] = nb_item_hair_accessories_equipped;
        dictionary_data["nb_item_glasses_equipped"] = nb_item_glasses_equipped;
        dictionary_data["nb_item_jewelry_equipped"] = nb_item_jewelry_equipped;
        dictionary_data["nb_item_bags_equipped"] = nb_item_bags_equipped;
        // The dictionary goes out as built, with all 34 keys present even when some values are
        // null or empty.
        LandanoTelemetry.LogEvent("CompleteCustomer", dictionary_data);
    }

    /// <summary>
    /// Event CloseStore (GV3)
    /// </summary>
    public static void CloseStore(string entry_point, string entry_point_detail, string duration, string nb_times_gate_displayed, string purchase)
    {
        // The five values are passed through exactly as the caller formatted them; for example, a
        // caller passing "12.5" and "true" logs those exact strings for duration and purchase.
        var dictionary_data = new Dictionary<string, string>();
        dictionary_data["entry_point"] = entry_point;
        dictionary_data["entry_point_detail"] = entry_point_detail;
        dictionary_data["duration"] = duration;
        dictionary_data["nb_times_gate_displayed"] = nb_times_gate_displayed;
        dictionary_data["purchase"] = purchase;
        LandanoTelemetry.LogEvent("CloseStore", dictionary_data);
    }

    /// <summary>
    /// Event CloseClientRequestScreen (GV3)
    /// </summary> 
    public static void CloseClientRequestScreen(string customer_nb, string customer_id, string exit_detail, string duration, string skipped_text, string locked)
    {
        // Uses the same customer_nb, customer_id and locked key strings as CompleteCustomer, so
        // keep them spelled identically in both methods.
        var dictionary_data = new Dictionary<string, string>();
        dictionary_data["customer_nb"] = customer_nb;
        dictionary_data["customer_id"] = customer_id;
        dictionary_data["exit_detail"] = exit_detail;
        dictionary_data["duration"] = duration;
        dictionary_data["skipped_text"] = skipped_text;
        dictionary_data["locked"] = locked;
        LandanoTelemetry.LogEvent("CloseClientRequestScreen", dictionary_data);
    }

    /// <summary>
    /// Event LevelUp (GV3)
    /// </summary> 
    public static void LevelUp()
    {
        // With no parameters, this calls the overload without a dictionary instead of passing an
        // empty one.
        LandanoTelemetry.LogEvent("LevelUp");
    }

    /// <summary>
    /// Event CloseKittyGram (GV3)
    /// </summary>
    public static void CloseKittyGram(string nb_post_checked, string duration)
    {
        // Two keys; duration uses the same key string as the other events that report a duration.
        var dictionary_data = new Dictionary<string, string>();
        dictionary_data["nb_post_checked"] = nb_post_checked;
        dictionary_data["duration"] = duration;
        LandanoTelemetry.LogEvent("CloseKittyGram", dictionary_data);
    }

    /// <summary>
    /// Event DownloadPicture (GV3) 
    /// </summary>
    public static void DownloadPicture(string entry_point)
    {
        // A single-key event; entry_point shares its key string with CloseStore.
        var dictionary_data = new Dictionary<string, string>();
        dictionary_data["entry_point"] = entry_point;
        LandanoTelemetry.LogEvent("DownloadPicture", dictionary_data);
    }

    /// <summary>
    /// Logs once the ad button is displayed to the player.
    /// </summary>
    public static void WatchAdButtonDisplayed()
    {
        // Uses the parameterless LogEvent overload, like LevelUp.
        LandanoTelemetry.LogEvent("WatchAdButtonDisplayed");
    }

    /// <summary>
    /// Event CompleteAd.
    /// </summary>
    public static void CompleteAd(string ad_type, string provider, string reward, string duration, string location_name)
    {
        // Repeats StartAd's ad_type, provider and location_name keys and adds reward and duration;
        // keep the shared key strings identical across the two methods.
        var dictionary_data = new Dictionary<string, string>();
        dictionary_data["ad_type"] = ad_type;
        dictionary_data["provider"] = provider;
        dictionary_data["reward"] = reward;
        dictionary_data["duration"] = duration;
        dictionary_data["location_name"] = location_name;
        LandanoTelemetry.LogEvent("CompleteAd", dictionary_data);
    }

    /// <summary>
    /// Event StartAd.
    /// </summary>
    public static void StartAd(string ad_type, string provider, string location_name)
    {
        // Logs three keys, all of which CompleteAd also logs.
        var dictionary_data = new Dictionary<string, string>();
        dictionary_data["ad_type"] = ad_type;
        dictionary_data["provider"] = provider;
        dictionary_data["location_name"] = location_name;
        LandanoTelemetry.LogEvent("StartAd", dictionary_data);
    }
}
