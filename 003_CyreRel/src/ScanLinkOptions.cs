/*
 * Sources of link text: scan name, company name or free text.
 */
using System;

namespace CyreRel
{
    [Serializable]
    public enum ScanLinkOptions
    {
        ScanName,
        CompanyName,
        FreeText
    }
}
