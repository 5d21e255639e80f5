/*
 * Lists the six value types a parser data field can hold.
 */
using System;

namespace BraveZa.API.FileParser
{
    public enum DataFieldDataType
    {
        String,
        Int,
        Decimal,
        Double,
        Boolean,
        Date
    }
}
