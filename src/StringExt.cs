/*
 * Cuts strings longer than maxLength and appends "...", so a result can reach maxLength plus three
 * characters.
 */
using UnityEngine;

public static class StringExt {
     
     public static string Truncate( this string value, int maxLength) {
        if (string.IsNullOrEmpty(value)) return value;
        return value.Length > maxLength ? value.Substring(0, maxLength) + "..." : value;
    }

}
