/*
 * An item that gives a name to show and the terms a search matches.
 */
using System.Collections.Generic;

namespace Display
{
    public interface IDisplayItem
    {
        string GetDisplayName();

        List<string> GetSearchTerms();
    }
}
