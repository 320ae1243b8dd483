/*
 * An attribute holding one integer Index, which only its constructor sets.
 */
using System;

namespace Bribevo.Excel
{
	public class XRowToModelPropertyAttribute : Attribute
	{
        public XRowToModelPropertyAttribute(int Index)
        {
            this.Index = Index;
        }

        public int Index { get; private set; }
    }
}
