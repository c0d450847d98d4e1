/*
 * Holds the game's word list, pairing each English term with a constructed counterpart and a
 * translated flag, and renders text with it. ParseString swaps bracketed terms for styled English
 * or the counterpart depending on that flag, fills in angle-bracketed variables, and wraps the
 * result in the Standard style. TranslateTerm sets a term's flag and notifies the
 * TranslationNotifier for key terms. Because terms are shared class instances, later ParseString
 * calls and the sorted glossary strings reflect the change. PlayerDictionary has empty Start and
 * Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

[Serializable]
public class ParseableVar {
    [Tooltip("The name of the variable to search for. Each of these variables will have to be wrapped with <> in the raw text to be found.")]
    public string InlineVarName;
    [Tooltip("The string to replace the variable with. Typically set via script somewhere.")]
    public string Value;
}

public class PlayerDictionary : MonoBehaviour {
    private void Start() {
        
    }

    private void Update() {
        
    }
}

public class TranslationDictionary : MonoBehaviour {
    [Tooltip("A list of all replacement variables to parse out of text. Values typically set via code somewhere.")]
    public List<ParseableVar> ReplacementVariables;
    [Tooltip("All of the translatable terms in the game")]
    public List<TranslationTerm> LanguageTerms;
    /// <summary>
    /// Filled from LanguageTerms in Start, keyed by English, with the first of any duplicates kept.
    /// It holds the same TranslationTerm objects as the list.
    /// </summary>
    public Dictionary<string, TranslationTerm> LookupDictionary;

    // +-----------------------+
    // | Singleton Boilerplate |
    // +-----------------------+
    private static TranslationDictionary _reference;
    public static TranslationDictionary Reference
    {
        get
        {
            // Falls back to searching the scene, so Reference can be read before Awake registers
            // the instance; the setter simply overwrites.
            if (!_reference) {
                _reference = FindObjectOfType<TranslationDictionary>();
            }
            return _reference;
        }
        set
        {
            _reference = value;
        }
    }

    private void Awake() {
        // Because the getter searches the scene, Reference may already point at another instance
        // here; in that case this GameObject is destroyed.
        if (!Reference) {
            Reference = this;
        }
        else if (Reference != this) {
            Debug.LogError("There cannot be two TranslationDictionary's in a scene. One has been deleted.");
            Destroy(gameObject);
        }

        // Created empty in Awake and filled in Start, so TranslateTerm called before Start logs
        // that the term is missing.
        LookupDictionary = new Dictionary<string, TranslationTerm>();
    }

    private void Start() {
        foreach (TranslationTerm term in LanguageTerms) {
            if (LookupDictionary.TryGetValue(term.English, out TranslationTerm _)) {
                Debug.LogError(string.Format("There are two instances of {0} in the dictionary. If they translate to the same thing, " +
                    "get rid of one. If they don't resolve it with Welvera.", term.English));
            }
            else {
                LookupDictionary.Add(term.English, term);
            }
        }
    }

    /// <summary>
    /// Takes an input string and parses it to follow the Styles specified in the Styles List. Assumes all words in term list are 
    /// surrounded with [].
    /// </summary>
    public string ParseString(string input) {
        // First, parse out all of the [] formatted stuff
        foreach (TranslationTerm term in LanguageTerms) {
            // Replacement is case-sensitive, hence the separate lowercase pass. For example, a key
            // term with English "Cat" and counterpart "Mip", not yet translated, turns "[Cat]"
            // into "<style=MajorBeanish>Mip</style>".
            string lookup = string.Format("[{0}]", term.English);
            string replacement = string.Empty;
            if (term.Translated) {
                string style = term.KeyTerm ? "MajorEnglish" : "MinorEnglish";
                replacement = string.Format("<style={0}>{1}</style>", style, term.English);
            }
            else {
                string style = term.KeyTerm ? "MajorBeanish" : "MinorBeanish";
                replacement = string.Format("<style={0}>{1}</style>", style, term.Beanish);
            }

            input = input.Replace(lookup, replacement);

            // Repeat process for lowercase
            lookup = string.Format("[{0}]", term.EnglishLower);
            replacement = string.Empty;
            if (term.Translated) {
                string style = term.KeyTerm ? "MajorEnglish" : "MinorEnglish";
                replacement = string.Format("<style={0}>{1}</style>", style, term.EnglishLower);
            }
            else {
                string style = term.KeyTerm ? "MajorBeanish" : "MinorBeanish";
                replacement = string.Format("<style={0}>{1}</style>", style, term.BeanishLower);
            }
            input = input.Replace(lookup, replacement);
        }

        // Second, replace any ParseableVars
        foreach (ParseableVar var in ReplacementVariables) {
            // Variables are substituted after term tags, so a Value containing a bracketed term
            // stays as written. InlineVarName "Name" replaces every "<Name>".
            string lookupFormatted = string.Format("<{0}>", var.InlineVarName);
            string replacement = string.Format("{0}", var.Value);
            input = input.Replace(lookupFormatted, replacement);
        }

        // Lastly, format it all in a Standard Style
        return string.Format("<style=Standard>{0}</style>", input);
    }

    public void TranslateTerm(string englishTerm) {
        if (!LookupDictionary.TryGetValue(englishTerm, out TranslationTerm term)) {
            Debug.LogError(string.Format("{0} was not in the dictionary.", englishTerm));
            return;
        }

        // Already translated terms return early, so the notification fires at most once per term.
        if (term.Translated) {
            return;
        }

        // TranslationTerm is a class, so this changes the same object held in LanguageTerms, which
        // ParseString and the glossary methods read.
        term.Translated = true;
        if (term.KeyTerm) {
            CanvasManager.Reference.TranslationNotifier.ProcessNotification(englishTerm, term.Beanish);
        }
    }

    /// <summary>
    /// Sorts term list by English word
    /// </summary>
    public void SortTermList() {
        // Replaces the list with a new sorted one. LookupDictionary still points at the same term
        // objects, so it stays valid.
        LanguageTerms = LanguageTerms.OrderBy(x => x.English).ToList();
    }

    /// <returns>A dictionary string, sorted by Beanish words</returns>
    public string GetSortedTermString(bool keyTermsOnly = false) {
        // Both glossary methods sort by the counterpart word and filter the same way, and OrderBy
        // is stable, so line n of this string and line n of GetSortedTermDefinitionString describe
        // the same term.
        List<TranslationTerm> tempSortArea = LanguageTerms.OrderBy(x => x.Beanish).ToList();
        var result = new StringBuilder();

        foreach (TranslationTerm term in tempSortArea) {
            string style = term.KeyTerm ? "MajorBeanish" : "MinorBeanish";
            if (!keyTermsOnly || term.KeyTerm) {
                result.Append(string.Format("<style={0}>{1}</style>", style, term.Beanish));
                result.AppendLine();
            }
        }

        return result.ToString();
    }
    
    /// <returns>A dictionary definition string sorted by Beanish words</returns>
    public string GetSortedTermDefinitionString(bool keyTermsOnly = false) {
        List<TranslationTerm> tempSortArea = LanguageTerms.OrderBy(x => x.Beanish).ToList();
        var result = new StringBuilder();

        foreach (TranslationTerm term in tempSortArea) {
            string style = term.KeyTerm ? "MajorEnglish" : "MinorEnglish";
            // Untranslated terms show "???" in place of their English meaning.
            string englishText = term.Translated ? term.English : "???";
            if (!keyTermsOnly || term.KeyTerm) {
                result.Append(string.Format("<style={0}>{1}</style>", style, englishText));
                result.AppendLine();
            }
        }

        return result.ToString();
    }
}

[Serializable]
public class TranslationTerm {
    [Tooltip("The english phrase/word/word part with initial capital letter")]
    public string English;
    [Tooltip("The english phrase/word/word part in lowercase")]
    public string EnglishLower;
    [Tooltip("The constructed phrase/word/word part that corresponds to English")]
    public string Beanish;
    [Tooltip("The constructed phrase/word/word part that corresponds to EnglishLower")]
    public string BeanishLower;
    [Tooltip("Whether or not this term has been translated. Can be pre-translated if checked in the Unity editor.")]
    public bool Translated;
    [Tooltip("Is this term key to the plot? This will cause the text to be coloured/highlighted differently as a key term")]
    public bool KeyTerm;
}
