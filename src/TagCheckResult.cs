/*
 * Holds what CheckTags found. Fields parses tagString through the matched tag each time it is
 * read, so tag must be set first.
 */
using UnityEngine;
using System.Collections.Generic;

public class TagCheckResult
{
    public string tagString;
    public TAG_RESPONSE response;
    public Tag tag;

    public TagFieldResult Fields
    {
        get { return tag.GetFieldsFromTag(tagString); }
        private set { }
    }
}

public class TagFieldResult
{
    public List<string> Components;
    public Dictionary<string, string> Evaluated;
}
