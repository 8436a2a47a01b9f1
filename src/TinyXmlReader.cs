/*
 * Walks an XML string one tag at a time: each Read finds the next angle-bracketed tag and treats
 * it as closing when it starts with a slash. For an opening tag it also captures the trimmed text
 * up to the next '<' as content, and any attributes stay inside tagName. Read returns false when
 * no further complete tag exists.
 */
using UnityEngine;

public class TinyXmlReader
{
    string xmlString = string.Empty;
    int idx;
    public string tagName = string.Empty;
    public string content = string.Empty;
    public bool isOpeningTag;

    public TinyXmlReader(string newXmlString)
    {
        xmlString = newXmlString;
    }

    public bool Read()
    {
        // For "<a> hi </a>", the first Read gives an opening a with content hi and the second a
        // closing a; content keeps its old value on closing tags.
        int s = xmlString.IndexOf("<", idx);
        if (s == -1)
            return false;

        idx = s + 1;//Skip the <
        int e = xmlString.IndexOf(">", idx);

        if (e == -1)
            return false;

        tagName = xmlString.Substring(idx, e - idx);
        idx = e;

        if (tagName.StartsWith("/"))
        {
            isOpeningTag = false;
            tagName = tagName.Remove(0, 1);
        }
        else
        {
            isOpeningTag = true;
        }
        if (isOpeningTag)
        {
            int contentEnd = xmlString.IndexOf("<", idx);
            if (contentEnd == -1)
                return false;

            content = xmlString.Substring(idx + 1, contentEnd - idx - 1);
            //Remove spaces
            content = content.Trim();
        }
        return true;
    }
    /// <summary>
    /// Special method to read until closing tag, this prevents weird read cases
    /// </summary>
    public bool Read(string endingTag)
    {
        bool found = Read();

        if (tagName == endingTag && !isOpeningTag)
            found = false;

        return found;
    }
}
