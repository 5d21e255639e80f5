/*
 * Tests Parser on text held in memory: fixed-length fields cut by start and length, delimited
 * fields with quotes, replacements and a rest-of-line field, and doubles read under a culture that
 * uses a comma for decimals.
 */
using System;
using System.Globalization;
using BraveZa.API.FileParser;
using Xunit;

namespace BraveZa.Tests
{
	public class FileParserTests
	{
		[Fact]
		public void FixedLengthFieldsAreCutTrimmedAndTyped()
		{
			var fields = new[] {
				new DataField("name", DataFieldDataType.String, DataFieldType.FixedLength, 0, 6, DataFieldTrim.Right),
				new DataField("count", DataFieldDataType.Int, DataFieldType.FixedLength, 6, 3, DataFieldTrim.Left),
				new DataField("day", DataFieldDataType.Date, DataFieldType.FixedLength, 9, 8, DataFieldTrim.Notrim, "yyyyMMdd"),
				new DataField("past", DataFieldDataType.Int, DataFieldType.FixedLength, 30, 2) };
			// In "Tate   4220120705" the name is characters 0 to 5, "Tate  ", trimmed to Tate; the
			// count is " 42" at 6 to 8; the date is 20120705 at 9 to 16. In the second line " x1"
			// is not a number and gives 0. The field at 30 lies past both 17-character lines, so
			// its text is empty.
			var p = Parser.FromString("Tate   4220120705\nBig   x1220121231", fields);
			p.Parse();

			Assert.Equal(2, p.Records.Count);
			Assert.Equal("Tate", p.Records[0]["name"].Value);
			Assert.Equal(42, p.Records[0]["count"].Value);
			Assert.Equal(new DateTime(2012, 7, 5), p.Records[0]["day"].Value);
			Assert.Equal(0, p.Records[1]["count"].Value); // not a number
			Assert.Equal("", p.Records[0]["past"].ValueString); // beyond the line
		}

		[Fact]
		public void DelimitedFieldsTakeQuotesReplacementsAndTheRestOfTheLine()
		{
			var fields = new[] {
				new DataField("name", DataFieldDataType.String, ";", true),
				new DataField("price", DataFieldDataType.Decimal, ";"),
				new DataField("free", DataFieldDataType.Boolean, ";"),
				new DataField("note", DataFieldDataType.String, "EOL", new[] { "_" }, new[] { " " }, false) };
			// The quoted name comes back without its quotes, the EOL field takes the rest of the
			// line with _ replaced by a space, and a field name that was never defined gives null.
			var p = Parser.FromString("\"Jazz Night\";12.50;true;two_sets", fields);
			p.Parse();

			var r = p.Records[0];
			Assert.Equal("Jazz Night", r["name"].Value);
			Assert.Equal(12.50m, r["price"].Value);
			Assert.Equal(true, r["free"].Value);
			Assert.Equal("two sets", r["note"].Value);
			Assert.Null(r["missing"]);
		}

		[Fact]
		public void DoubleFieldsReadADotOnAnyCulture()
		{
			var culture = CultureInfo.CurrentCulture;
			// German culture writes decimals with a comma, so reading 51.5089 here shows that
			// doubles are not parsed with the current culture. The old culture is restored in
			// finally.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				var p = Parser.FromString("51.5089", new[] { new DataField("lat", DataFieldDataType.Double, "EOL") });
				p.Parse();
				Assert.Equal(51.5089, p.Records[0]["lat"].Value);
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}
	}
}
