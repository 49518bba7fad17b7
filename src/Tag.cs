/*
 * Describes one markup tag by its identifier, the name of a private static checker that validates
 * it, and the names of the methods to call when it opens and closes. Valid finds the checker by
 * reflection and passes it the tag text and the identifier. Open and Close call the handler names
 * on a target object through Utils.InvokeToTarget. CheckTags tests the text at an index against a
 * list of tags, longest identifier first. GetFieldsFromTag and GetParametersFromTag split a
 * matched tag string into its parts.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tag
{
    public const string TAG_PREFIX = "<";
    public const string TAG_END_PREFIX = "/";
    public const string TAG_POSTFIX = ">";
    public const string TAG_PARAMETER_START = "=";

    public string identifier;
    public string onOpen;
    public string onClose;
    public string isValid = TAG_VALIDATION.STANDARD;

    public Tag(string ident, string open, string close, string valid = TAG_VALIDATION.STANDARD)
    {
        identifier = ident;
        onOpen = open;
        onClose = close;
        isValid = valid;
    }

    public TAG_RESPONSE Valid(string tagString)
    {
        System.Reflection.BindingFlags bindingFlags = (System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);

        // isValid must name one of the private static checkers below; any other name finds no
        // method, and the result is INVALID.
        System.Reflection.MethodInfo method = typeof(Tag).GetMethod(isValid, bindingFlags);

        if(method != null)
            return (TAG_RESPONSE)method.Invoke(this, new object[] { tagString, identifier });

        return TAG_RESPONSE.INVALID;
    }

    public object Open(object target, TagCheckResult result, System.Reflection.BindingFlags binding = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
    {
        return Utils.InvokeToTarget(onOpen, target, new object[] { result }, binding);
    }

    public object Close(object target, System.Reflection.BindingFlags binding = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
    {
        return Utils.InvokeToTarget(onClose, target, null, binding);
    }

    private static TAG_RESPONSE CheckTagString(string tagString, string tagName)
    {
        // For identifier "b", "<b>" is VALID and "</b>" is VALID_END. Anything else, including
        // extra spaces, is INVALID.
        if (tagString.Equals(TAG_PREFIX + tagName + TAG_POSTFIX))
            return TAG_RESPONSE.VALID;
        else if (tagString.Equals(TAG_PREFIX + TAG_END_PREFIX + tagName + TAG_POSTFIX))
            return TAG_RESPONSE.VALID_END;
        else
            return TAG_RESPONSE.INVALID;
    }

    private static TAG_RESPONSE CheckTagToken(string tagString, string token)
    {
        // Only the start is checked, and there is no end form, so "<b x>" and "<bold>" are both
        // VALID for "b".
        if (tagString.StartsWith(TAG_PREFIX + token) && tagString.Contains(TAG_POSTFIX))
            return TAG_RESPONSE.VALID;
        else
            return TAG_RESPONSE.INVALID;
    }

    private static TAG_RESPONSE CheckTagStringWithParameters(string tagString, string tagName)
    {
        // For "color", "<color=red>" is VALID. "</color>" fails the prefix test and is caught as
        // VALID_END below.
        if (tagString.StartsWith(TAG_PREFIX + tagName) && tagString.Contains(TAG_POSTFIX))
            return TAG_RESPONSE.VALID;
        else if (tagString.Equals(TAG_PREFIX + TAG_END_PREFIX + tagName + TAG_POSTFIX))
            return TAG_RESPONSE.VALID_END;
        else
            return TAG_RESPONSE.INVALID;
    }

    public static bool CheckToSkipTag(ref int index, string text)
    {
        TagCheckResult result;
        // An empty tag list leaves only the fallback in CheckTags, so any well-formed <...> is
        // skipped.
        bool found = CheckTags(new List<Tag>(), ref index, text, out result);
        if (found)
        {
            Debug.Log("Skipping tag " + result.tagString);
        }
        return found;
    }

    public static int CompareTagIdentifier(Tag one, Tag two)
    {
        // Sorts the longest identifier first, so a longer tag such as "color" is tried before "c",
        // which the prefix checkers would also match.
        return two.identifier.Length.CompareTo(one.identifier.Length);
    }

    public static bool CheckTags(List<Tag> tags, ref int index, string text, out TagCheckResult result)
    {
        result = new TagCheckResult();
        result.response = TAG_RESPONSE.INVALID;
        result.tag = null;
        // Starts as everything from index on and is cut down to the first '>' inside the loop. The
        // Sort below reorders the caller's own list.
        result.tagString = text.Substring(index);

        tags.Sort(CompareTagIdentifier);

        foreach (Tag tag in tags)
        {
            if (result.tagString.Contains(TAG_POSTFIX))
            {
                result.tagString = result.tagString.Substring(0, result.tagString.IndexOf(TAG_POSTFIX) + 1);

                switch (tag.Valid(result.tagString))
                {
                    case TAG_RESPONSE.VALID_END:
                        result.response = TAG_RESPONSE.VALID_END;
                        result.tag = tag;
                        // index moves onto the closing '>', not past it. For example, text "ab
                        // <b>x" with index 3 gives tagString "<b>" and index 3 + 2 = 5.
                        index += result.tagString.IndexOf(TAG_POSTFIX);
                        return true;
                    case TAG_RESPONSE.VALID:
                        result.response = TAG_RESPONSE.VALID;
                        result.tag = tag;
                        index += result.tagString.IndexOf(TAG_POSTFIX);
                        return true;
                }
            }
        }

        // Fallback when no listed tag accepts the text: it still counts as a tag if a '>' comes
        // before any further '<'. It then returns true, with response INVALID and a null tag.
        // "<xyz>" gives true with index advanced by 4, and "<a<b>" gives false.
        if (result.tagString.Length > 1)
        {
            string noPrefix = result.tagString.Substring(1);
            int firstClose = noPrefix.IndexOf(TAG_POSTFIX);
            int nextOpen = noPrefix.IndexOf(TAG_PREFIX);
            if (firstClose != -1 && (nextOpen == -1 || firstClose < nextOpen))
            {
                result.tagString = result.tagString.Substring(0, Mathf.Max(0, result.tagString.IndexOf(TAG_POSTFIX) + 1));

                index += result.tagString.IndexOf(TAG_POSTFIX);
                return true;
            }
        }

        return false;
    }

    public TagFieldResult GetFieldsFromTag(string tag)
    { 
        TagFieldResult field = new TagFieldResult();

        field.Components = new List<string>();
        field.Evaluated = new Dictionary<string, string>();

        // Drops the first and last characters, the '<' and the '>'.
        tag = tag.Substring(1, tag.Length - 2);

        string[] tokens = tag.Split(new char[]{ ' ' });

        string key = null;
        for (int i = 0; i < tokens.Length; i++)
        {
            if (tokens[i].Equals(identifier))
                continue;

            // key=value tokens go into Evaluated, and a quoted value split by spaces is joined
            // again up to the token that ends in a quote. With identifier "font", "<font
            // face="Times New" size=3 bold>" gives face=Times New and size=3 in Evaluated, and
            // bold in Components. A repeated key makes Dictionary.Add throw.
            if (tokens[i].Contains(TAG_PARAMETER_START))
            {
                string[] splitEquals = tokens[i].Split(TAG_PARAMETER_START.ToCharArray());
                key = splitEquals[0];
                string toAdd = splitEquals[1];

                if (splitEquals[1][0] == '\"' && splitEquals[1][splitEquals[1].Length - 1] != '\"')
                {
                    ++i;
                    while (i < tokens.Length)
                    {
                        toAdd += " " + tokens[i];
                        if (tokens[i][tokens[i].Length - 1] == '\"')
                            break;
                        ++i;
                    }
                }
                else
                {
                    toAdd = splitEquals[1];
                }

                toAdd = toAdd.Replace("\"", string.Empty);
                field.Evaluated.Add(key, toAdd);
            }
            else
            {
                field.Components.Add(tokens[i]);
            }
        }

        return field;
    }

    public string[] GetParametersFromTag(string tag)
    {
        // Returns what lies between the first '=' and the last character, split on commas, so
        // "<pos=1,2>" gives "1" and "2". With no '=', start is 0, and everything but the last
        // character is split.
        int start = tag.IndexOf(TAG_PARAMETER_START) + 1;
        string parameters = tag.Substring(start, tag.Length - start - 1);
        return parameters.Split(',');
    }
}
