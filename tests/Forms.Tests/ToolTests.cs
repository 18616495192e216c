using System.Drawing;
using BeldeNia;
using Xunit;
using static ZalbeNor.CustomAttributes;

namespace Forms.Tests
{
    public class ToolTests
    {
        // The tool editor writes only the parameters; the tool works its type out of them
        [Theory]
        [InlineData(ncTool.ToolType.CYLINDRICAL)]
        [InlineData(ncTool.ToolType.BALL)]
        [InlineData(ncTool.ToolType.BULL)]
        [InlineData(ncTool.ToolType.TAPPER)]
        [InlineData(ncTool.ToolType.TAPPER_BALL)]
        [InlineData(ncTool.ToolType.DRILL)]
        public void EditedToolKeepsItsType(ncTool.ToolType type)
        {
            // Every case sets the same six values, and only Type differs; the converted tool must
            // report that Type back.
            ToolEdit edit = new ToolEdit(new ncTool("T1", 1, Color.Red)) { Type = type, H = 30, L = 40, D = 10, RZ = 2, Alpha = 59, Beta = 10 };
            Assert.Equal(type, edit.ncToolConvert().Type);
        }
    }
}
