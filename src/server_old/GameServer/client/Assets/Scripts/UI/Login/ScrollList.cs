/*
 * Exposes KBN.ScrollList under a global-namespace name without adding behavior.
 */
using KBN;

public class ScrollList : KBN.ScrollList
{
}
