/*
 * Marker attribute with no data, used by ReactorTypeConverter to filter properties.
 */
using System;

namespace DorvoTec
{
    public class ReactorAttribute : Attribute
    {
        public ReactorAttribute()
        {
             
        }
    }
}
