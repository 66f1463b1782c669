/*
 * Two enums: six languages numbered from zero, and one region string key.
 */
using UnityEngine;
using UnityEngine.UI;

public enum Language {
    ENGLISH, FRENCH, ITALIAN, RUSSIAN, SPANISH, PORTUGUESE
}

public enum RegionStrings {
    CinemaDate
}
