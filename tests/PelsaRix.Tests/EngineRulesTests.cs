using System;
using System.IO;
using System.Linq;
using Xunit;

namespace PelsaRix.Tests
{
    public class EngineRulesTests
    {
        [Fact]
        public void IndexMapperMapsAlignedRowsBackToTheOriginalRows()
        {
            IndexMapper mapper = new IndexMapper(true, false);
            mapper.AddRowSpan(3, 2);   // rows 3-4 inserted: original row 3 is now 5
            mapper.AddRowSpan(1, 1);   // row 1 inserted: the earlier block is now rows 4-5
            mapper.AddRowSpan(5, 1);   // inserted inside that block: rows 4, 5 and 6 are blank
            mapper.BuildTables();

            Assert.Equal(new[] { 0, 1, 2, 0, 0, 0, 3, 4 }, new[] { 1, 2, 3, 4, 5, 6, 7, 8 }.Select(mapper.MapRow));
            Assert.Equal(7, mapper.MapColumn(7));
        }

        // A row whose last cell was cleared as equal takes new cells; a grid without flags (the second workbook's) clears and answers too
        [Fact]
        public void SparseRowsStayUsableAfterTheirLastCellIsCleared()
        {
            SparseCellGrid cells = new SparseCellGrid(16384, true);
            cells.SetCell(1, 5, "a", null);
            cells.ClearCell(4);
            cells.SetCell(1, 70, "b", null);
            cells.SetGroupStart(100, true);
            Assert.Equal("b", cells[69].text);
            Assert.True(cells[100].isGroupStart);
            Assert.True(cells.IsCleared(4));

            SparseTextStore texts = new SparseTextStore(16384, true);
            texts[5] = "a";
            texts.RemoveText(5);
            texts[70] = "b";
            Assert.Equal("b", texts[70]);

            SparseCellGrid secondCells = new SparseCellGrid(16384, false);
            SparseTextStore secondTexts = new SparseTextStore(16384, false);
            secondCells.ClearCell(3);
            secondTexts.RemoveText(3);
            Assert.False(secondCells.IsCleared(3));
            Assert.False(secondTexts.IsCleared(3));
        }

        [Fact]
        public void TextDiffWritesMatchedChangedAndMovedLinesOnTheirSide()
        {
            DirectoryInfo folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "EngineRulesTests" + Guid.NewGuid().ToString("N")));
            try
            {
                HtmlRenderOptions options = new HtmlRenderOptions();
                options.LeftText = "alpha\nbeta\ngamma delta\nepsilon\nmoved\nomega\n";
                options.RightText = "moved\nalpha\nbeta\ngamma DELTA\nepsilon\nomega\nadded\n";
                options.FindMovedRegions = true;
                options.Formatting = DiffMode.Words;
                options.MinimumMoveLength = 5;
                options.LineNumbers = DisplayMode.Never;
                options.Spacing = AlgorithmLevel.Disabled;
                options.DeletedColor = 0x102030;     // deleted text
                options.AddedColor = 0x405060;   // added text
                options.MovedUpColor = 0x708090;   // moved up
                options.MovedDownColor = 0x0A0B0C;  // moved down
                options.NotChangedColor = 0x010203;     // not changed

                new SequenceDiffer(options).Compare(folder, "test");

                string basePath = folder.FullName + ResourceStrings.GetString(14996);
                string left = File.ReadAllText(basePath + ResourceStrings.GetString(15014));
                string right = File.ReadAllText(basePath + ResourceStrings.GetString(15071));
                Assert.Contains(Span(0x010203) + "alpha", right);
                Assert.Contains(Span(0x010203) + "gamma", right);
                Assert.Contains(Span(0x405060) + "DELTA", right);
                Assert.Contains(Span(0x405060) + "added", right);
                Assert.Contains(Span(0x708090) + "moved", right);
                Assert.Contains(Span(0x102030) + "delta", left);
                Assert.DoesNotContain("delta", right);
                Assert.DoesNotContain("DELTA", left);
                Assert.DoesNotContain("added", left);
            }
            finally
            {
                folder.Delete(true);
            }
        }

        // the colour span the renderer writes in front of a text (Win32 colour 0x00BBGGRR)
        private static string Span(int color)
        {
            string html = string.Format("#{0:X2}{1:X2}{2:X2}", color & 0xFF, (color >> 8) & 0xFF, (color >> 16) & 0xFF);
            return string.Format(ResourceStrings.GetString(8201), html);
        }
    }
}
