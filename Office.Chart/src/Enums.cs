using System;
using System.Xml.Serialization;

namespace Office.Chart
{
    /// <summary>
    /// Specifies the display order of values on an axis.
    /// </summary>
    public enum AxisOrientation
    {
		/// <summary>
		/// The minimum value is displayed on the left, or if the axis is vertical, the bottom of the chart.
		/// </summary>
		[XmlEnum("minMax")]
		MinimumToMaximum,
		/// <summary>
		/// The maximum value is displayed on the left, or if the axis is vertical, the bottom of the chart.
		/// </summary>
		[XmlEnum("maxMin")]
		MaximumToMinimum
	}

    /// <summary>
    /// Specifies the position of an axis.
    /// </summary>
	public enum AxisPosition
    {
		/// <summary>
		/// Appear below, or if the axis is vertical, appear on the left side.
		/// </summary>
		[XmlEnum("b")]
		Bottom,
		/// <summary>
		/// Appear on the left side.
		/// </summary>
		[XmlEnum("l")]
		Left,
		/// <summary>
		/// Appear on the top.
		/// </summary>
		[XmlEnum("t")]
		Top,
		/// <summary>
		/// Appear on the right side.
		/// </summary>
		[XmlEnum("r")]
		Right
	}

    /// <summary>
    /// Specifies grouping of bars in a bar chart.
    /// </summary>
	public enum BarDirection
    {
		/// <summary>
		/// Bars show vertically.
		/// </summary>
		[XmlEnum("col")]
		Column,
		/// <summary>
		/// Bars show horizontal.
		/// </summary>
		[XmlEnum("bar")]
		Bar
	}

    /// <summary>
    /// Specifies the arrangement of series in a bar or column chart.
    /// </summary>
	public enum BarGrouping
    {
		/// <summary>
		/// 3-D perspective.
		/// </summary>
		[XmlEnum("standard")]
		Standard,
		/// <summary>
		/// Bars show next to each other.
		/// </summary>
		[XmlEnum("clustered")]
		Clustered,
		/// <summary>
		/// Data points show end-to-end without scaling.
		/// </summary>
		[XmlEnum("stacked")]
		Stacked,
		/// <summary>
		/// Data points show end-to-end with scaling.
		/// </summary>
		[XmlEnum("percentStacked")]
		PercentStacked
	}

    /// <summary>
    /// Specifies the base unit of display units.
    /// </summary>
	public enum BuiltInUnitValue
    {
		/// <summary>
		/// 100
		/// </summary>
		[XmlEnum("hundreds")]
		Hundreds,
		/// <summary>
		/// 1,000
		/// </summary>
		[XmlEnum("thousands")]
		Thousands,
		/// <summary>
		/// 10,000
		/// </summary>
		[XmlEnum("tenThousands")]
		TenThousands,
		/// <summary>
		/// 100,000
		/// </summary>
		[XmlEnum("hundredThousands")]
		HundredThousands,
		/// <summary>
		/// 1,000,000
		/// </summary>
		[XmlEnum("millions")]
		Millions,
		/// <summary>
		/// 10,000,000
		/// </summary>
		[XmlEnum("tenMillions")]
		TenMillions,
		/// <summary>
		/// 100,000,000
		/// </summary>
		[XmlEnum("hundredMillions")]
		HundredMillions,
		/// <summary>
		/// 1,000,000,000
		/// </summary>
		[XmlEnum("billions")]
		Billions,
		/// <summary>
		/// 1,000,000,000,000
		/// </summary>
		[XmlEnum("trillions")]
		Trillions
	}

    /// <summary>
    /// Specifies a chart shape.
    /// </summary>
	public enum ChartShape
    {
	    /// <summary>
	    /// The shape of the data point is a box.
	    /// </summary>
	    [XmlEnum("box")]
        Box, 
	    /// <summary>
	    /// The shape of the data point is a cone.
	    /// </summary>
	    [XmlEnum("cone")]
	    Cone,
	    /// <summary>
	    /// The shape of the data point is exponential.
	    /// </summary>
	    [XmlEnum("coneToMax")]
	    ConeToMax, 
	    /// <summary>
	    /// The shape of the data point is a cylinder.
	    /// </summary>
	    [XmlEnum("cylinder")]
	    Cylinder, 
	    /// <summary>
	    /// The shape of the data point is a pyramid.
	    /// </summary>
	    [XmlEnum("pyramid")]
	    Pyramid, 
	    /// <summary>
	    /// The shape of the data point is exponential.
	    /// </summary>
	    [XmlEnum("pyramidToMax")]
	    PyramidToMax, // Specifies that the data point shape should be represented using an exponential shape with the top capped.
    }

    /// <summary>
    /// Specifies where axis crossing occurs, between or in the middle of the categories.
    /// </summary>
	public enum CrossBetween
    {
		/// <summary>
		/// Crossing occurs in the middle of two categories.
		/// </summary>
		[XmlEnum("between")]
		Between,
		/// <summary>
		/// Catergories are positioned on one unit from each other.
		/// </summary>
		[XmlEnum("midCat")]
		MidpointOfCategory
	}

 
    /// <summary>
    /// Specifies behavior for where axes cross.
    /// </summary>
	public enum Crosses
    {
		/// <summary>
		/// Position axis crossing at zero.
		/// </summary>
		[XmlEnum("autoZero")]
		AutoZero,
		/// <summary>
		/// Position axis crossing on the other axis to have the maximum possible value.
		/// </summary>
		[XmlEnum("max")]
		Maximum,
		/// <summary> 
		/// Position axis crossing on the other axis to have the minimum possible value
		/// </summary>
		[XmlEnum("min")]
		Minimum
	}

    /// <summary>
    /// Specifies the position of the data label.
    /// </summary>
	public enum DataLabelPosition
    {
        /// <summary>
        /// PowerPoint determines the position.
        /// </summary>
        [XmlEnum("bestFit")]
        BestFit,
        /// <summary>
        /// Positions the data labels below of point's edge.
        /// </summary>
        [XmlEnum("b")]
        Bottom, 
        /// <summary>
        /// Positions the data labels at the center of point edge.
        /// </summary>
        [XmlEnum("ctr")]
        Center, 
        /// <summary>
        /// Positions the data labels inside base of point.
        /// </summary>
        [XmlEnum("inBase")]
        InsideBase, 
        /// <summary>
        /// Positions the data labels inside end of point.
        /// </summary>
        [XmlEnum("inEnd")]
        InsideEnd,
        /// <summary>
        /// Positions the data labels to the left of point's edge.
        /// </summary>
        [XmlEnum("l")]
        Left,
        /// <summary>
        /// Positions the data labels outside the end of the point
        /// </summary>
        [XmlEnum("outEnd")]
        OutsideEnd, 
        /// <summary>
        /// Positions the text to the right of the point's edge
        /// </summary>
        [XmlEnum("r")]
        Right, 
        /// <summary>
        /// Positions the data labels above the point's edge
        /// </summary>
        [XmlEnum("t")]
        Top,
     }

    /// <summary>
    /// Specifies how to display an empty cell on a chart.
    /// </summary>
	public enum DisplayBlanksAs
    {
		/// <summary>
		/// Empty cells are shown as zero.
		/// </summary>
		[XmlEnum("zero")]
		Zero,
		/// <summary>
		/// Empty cells are plotted as line or XY scatter chart lines that connect the two points on either side of the gap.
		/// </summary>
		[XmlEnum("span")]
		Span,
		/// <summary>
		/// Empty cells are left as blank gaps in the line or XY scatter chart lines.
		/// </summary>
		[XmlEnum("gap")]
		Gap
	}

    /// <summary>
    /// An internal twin of ErrorBarType that uses the same XML names.
    /// </summary>
    internal enum ErrBarType
    {
        [XmlEnum("both")]
        Both,
        [XmlEnum("minus")]
        Minus,
        [XmlEnum("plus")]
        Plus
    }

    /// <summary>
    /// An internal twin of ErrorBarDirection that uses the same XML names.
    /// </summary>
    internal enum ErrDir
    {
        [XmlEnum("x")]
        X, 
        [XmlEnum("y")]
        Y 
    }

    /// <summary>
    /// An internal twin of ErrorBarValueType that uses the same XML names but different member
    /// names.
    /// </summary>
    internal enum ErrValType
    {
        [XmlEnum("cust")]
        CustomErrorBars,
        [XmlEnum("fixedVal")]
        FixedValue,
        [XmlEnum("percentage")]
        Percentage,
        [XmlEnum("stdDev")]
        stdDev, 
        [XmlEnum("stdErr")]
        stdErr
    }

    /// <summary>
    /// Specifies the direction of the error bar
    /// </summary>
    public enum ErrorBarDirection
    {
        /// <summary>
        /// The horizontal error bar
        /// </summary>
        [XmlEnum("x")]
        X, 

        /// <summary>
        /// The vertical error bar
        /// </summary>
        [XmlEnum("y")]
        Y 
    }

    /// <summary>
    /// Specifies the direction of the error bar
    /// </summary>
    public enum ErrorBarType
    {
        /// <summary>
        /// Both direction
        /// </summary>
        [XmlEnum("both")]
        Both,
        
        /// <summary>
        /// Minus direction
        /// </summary>
        [XmlEnum("minus")]
        Minus,
        
        /// <summary>
        /// Plus direction
        /// </summary>
        [XmlEnum("plus")]
        Plus
    }

    /// <summary>
    /// Specifies the type of error bar
    /// </summary>
    public enum ErrorBarValueType
    {
        /// <summary>
        /// User defined error bars
        /// </summary>
        [XmlEnum("cust")]
        Custom,
        
        /// <summary>
        /// fixed value
        /// </summary>
        [XmlEnum("fixedVal")]
        FixedValue,
        
        /// <summary>
        /// Percentage
        /// </summary>
        [XmlEnum("percentage")]
        Percentage,
        
        /// <summary>
        /// Standard deviation
        /// </summary>
        [XmlEnum("stdDev")]
        StandardDeviation, 
        
        /// <summary>
        /// Standard error
        /// </summary>
        [XmlEnum("stdErr")]
        StandardError
    }

    /// <summary>
    /// Specifies the arrangement of series on a line or surface chart
    /// </summary>
    public enum Grouping
    {
        /// <summary>
        /// 3-D perspective.
        /// </summary>
        [XmlEnum("standard")]
        Standard, 
        
        /// <summary>
        /// Data points scaled so that sum equals 100% on the axis.
        /// </summary>
        [XmlEnum("percentStacked")]
        PercentStacked, 
        
        /// <summary>
        /// Data points appear end-to-end.
        /// </summary>
        [XmlEnum("stacked")]
        Stacked
    }

    /// <summary>
    /// Specifies the position of a legend in relation to the plot area.
    /// </summary>
    public enum LegendPosition
    {
        /// <summary>
        /// Positioned at top of plot area.
        /// </summary>
        [XmlEnum("t")]
        Top,

        /// <summary>
        /// Positioned at bottom of plot area.
        /// </summary>
        [XmlEnum("b")]
        Bottom,

        /// <summary>
        ///  Positioned at the left of plot area.
        /// </summary>
        [XmlEnum("l")]
        Left,

        /// <summary>
        /// Positioned at the right of plot area.
        /// </summary>
        [XmlEnum("r")]
        Right,

        /// <summary>
        /// Positions the legend at the top right corner of the chart
        /// </summary>
        [XmlEnum("tr")]
        TopRight
    }

    /// <summary>
    /// Specifies the alignment of data labels
    /// </summary>
    public enum LabelAlignment
    {
        /// <summary>
        /// Center
        /// </summary>
        [XmlEnum("ctr")]
        Center, 
        
        /// <summary>
        /// left
        /// </summary>
        [XmlEnum("l")]
        Left, 
        
        /// <summary>
        /// Right
        /// </summary>
        [XmlEnum("r")]
        Right
    }

    /// <summary>
    /// Specifies how the plot area is positioned in the total chart space
    /// </summary>
    public enum LayoutMode
    {
        /// <summary>
        /// Specifies that the x or width factor should control the layout
        /// </summary>
        [XmlEnum("factor")]
        Factor, 

        /// <summary>
        /// Specifies that the plot area should be sized so that the lower right corner of the plot area
        /// is determined by the position of the lower right corner
        /// </summary>
        [XmlEnum("edge")]
        Edge
    }

    /// <summary>
    /// Specifies how the attributes of the layout box should be interpreted
    /// </summary>
    public enum LayoutTarget
    {
        /// <summary>
        ///  Specifies that the element values should be applied to the outer position
        /// </summary>
        [XmlEnum("outer")]
        Outer, 

        /// <summary>
        /// Specifies that the element values should be applied to the inner position
        /// </summary>
        [XmlEnum("inner")]
        Inner
    }

    /// <summary>
    /// Specifies marker symbol to use for a data point. 
    /// </summary>
    public enum MarkerStyle
    {
        /// <summary>
        /// Specifies that the marker symbol should be a circle
        /// </summary>
        [XmlEnum("circle")]
        Circle, 

        /// <summary>
        /// Specifies that the marker symbol should be a dash line
        /// </summary>
        [XmlEnum("dash")]
        Dash, 

        /// <summary>
        /// Specifies that the marker symbol should be a diamond
        /// </summary>
        [XmlEnum("diamond")]
        Diamond, 

        /// <summary>
        /// Specifies that the marker symbol should be a little dot
        /// </summary>
        [XmlEnum("dot")]
        Dot, 

        /// <summary>
        /// Specifies that no marker is displayed
        /// </summary>
        [XmlEnum("none")]
        None, 

        /// <summary>
        /// Specifies that the marker symbol should be a picture
        /// </summary>
        [XmlEnum("picture")]
        Picture, 

        /// <summary>
        /// Specifies that the marker symbol should be a plus symbol
        /// </summary>
        [XmlEnum("plus")]
        Plus,
        
        /// <summary>
        /// Specifies that the marker symbol should be a square
        /// </summary>
        [XmlEnum("square")]
        Square, 

        /// <summary>
        /// Specifies that the marker symbol should be a star
        /// </summary>
        [XmlEnum("star")]
        Star, 

        /// <summary>
        /// Specifies that the marker symbol should be an open triangle
        /// </summary>
        [XmlEnum("triangle")]
        Triangle, 

        /// <summary>
        /// Specifies that a X symbol should be used
        /// </summary>
        [XmlEnum("x")]
        X
    }

    /// <summary>
    /// Specifies whether Pie of Pie type or Bar of Pi chart type displays the bar or pie chart
    /// </summary>
    public enum OfPieType
    {
        /// <summary>
        /// Displays the second pie
        /// </summary>
        [XmlEnum("pie")]
        Pie, 
        
        /// <summary>
        /// Displays the bar
        /// </summary>
        [XmlEnum("bar")]
        Bar
    }

    /// <summary>
    /// Specifies the page orientation in a chart sheet
    /// </summary>
    public enum PageSetupOrientation
    {
        /// <summary>
        /// Default
        /// </summary>
        [XmlEnum("default")]
        Default, 

        /// <summary>
        /// Portrait
        /// </summary>
        [XmlEnum("portrait")]
        Portrait, 
        
        /// <summary>
        /// Landscape 
        /// </summary>
        [XmlEnum("landscape")]
        Landscape
    }

    /// <summary>
    /// Has the XML names stretch, stack and stackScale, and only internal visibility.
    /// </summary>
    internal enum PictureFormat
    {
        [XmlEnum("stretch")]
        Stretch, 
        [XmlEnum("stack")]
        Stack, 
        [XmlEnum("stackScale")]
        StackScale
    }

    /// <summary>
    /// Specifies the style of radar chart
    /// </summary>
    public enum RadarStyle
    {
        /// <summary>
        /// Specifies that the markers will be none and the lines will be plain
        /// </summary>
        [XmlEnum("standard")]
        Standard, 

        /// <summary>
        /// Specifies that each data point is displayed very prominently as a circular marker
        /// </summary>
        [XmlEnum("marker")]
        Marker, 

        /// <summary>
        /// Specifies that the lines will be filled with an appropriate color
        /// </summary>
        [XmlEnum("filled")]
        Filled
    }
    
    /// <summary>
    /// Specifies how the markers are displayed in a scatter chart
    /// </summary>
    public enum ScatterStyle
    {
        /// <summary>
        /// Specifies that small circular markers and no connecting lines will be displayed
        /// </summary>
        [XmlEnum("marker")]
        Marker, 

        /// <summary>
        /// Specifies that no markers or lines will be displayed in the charting space
        /// </summary>
        [XmlEnum("none")]
        None, 

        /// <summary>
        /// Specifies that no markers and line connecting the points in the series will be displayed
        /// </summary>
        [XmlEnum("line")]
        Line, 

        /// <summary>
        /// Specifies that each data point in the series is prominently displayed with a marker and with a 
        /// line joining the points together
        /// </summary>
        [XmlEnum("lineMarker")]
        LineMarker, 

        /// <summary>
        /// Specifies that each data in the series will be joined with a smooth curve
        /// </summary>
        [XmlEnum("smooth")]
        Smooth, 

        /// <summary>
        /// Specifies that for each data in the series, a marker will be displayed and the connecting line will
        /// be shown as a smooth curve.
        /// </summary>
        [XmlEnum("smoothMarker")]
        SmoothMarker
    }
    
    /// <summary>
    /// Specifies to scale bubble size between a minimum value and a maximum value based on the surface size or on 
    /// the width of the bubbles.
    /// </summary>
    public enum SizeRepresents
    {
        /// <summary>
        /// Represents the area of the bubble
        /// </summary>
        [XmlEnum("area")]
        Area, 
        
        /// <summary>
        /// Represents the width of the bubble
        /// </summary>
        [XmlEnum("w")]
        Width
    }

    /// <summary>
    /// Specifies the seperation of series on two plot area
    /// </summary>
    public enum SplitType
    {
        /// <summary>
        /// Values specified by custom split value list
        /// </summary>
        [XmlEnum("cust")]
        Custom, 
        
        /// <summary>
        /// Percentage. 
        /// </summary>
        [XmlEnum("percent")]
        Percent, 
        
        /// <summary>
        /// At a specified point
        /// </summary>
        [XmlEnum("pos")]
        Position, 
        
        /// <summary>
        /// When the value is less than a specified value
        /// </summary>
        [XmlEnum("val")]
        Value
    }

    /// <summary>
    /// Specifies the position of tick-mark labels
    /// </summary>
    public enum TickLabelPosition
    {
        /// <summary>
        /// They are positioned beside the axis
        /// </summary>
        [XmlEnum("nextTo")]
        NextTo, 

        /// <summary>
        /// They are positioned at the high end of the axis
        /// </summary>
        [XmlEnum("high")]
        High, 

        /// <summary>
        /// They are positioned at the low end of the axis
        /// </summary>
        [XmlEnum("low")]
        Low, 

        /// <summary>
        /// They do not appear
        /// </summary>
        [XmlEnum("none")]
        None
    }

    /// <summary>
    /// Specifies where major tick marks or minor tick marks appearing
    /// </summary>
    public enum TickMark
    {
        /// <summary>
        /// Cross the axis
        /// </summary>
        [XmlEnum("cross")]
        Cross, 

        /// <summary>
        /// Inside the plot area
        /// </summary>
        [XmlEnum("in")]
        Inside, 

        /// <summary>
        /// Not appear
        /// </summary>
        [XmlEnum("none")]
        None, 

        /// <summary>
        /// Outside the plot area
        /// </summary>
        [XmlEnum("out")]
        Outside
    }

    /// <summary>
    /// Specifies the time units displayed on a time based category axis.
    /// </summary>
    public enum TimeUnit
    {
        /// <summary>
        /// Days are shown on the axis
        /// </summary>
        [XmlEnum("days")]
        Days, 

        /// <summary>
        /// Months are shown on the axis
        /// </summary>
        [XmlEnum("months")]
        Months, 

        /// <summary>
        /// Years are shown on the axis
        /// </summary>
        [XmlEnum("years")]
        Years
    }

    /// <summary>
    /// Specifies the type of trendline on the chart
    /// </summary>
    public enum TrendlineType
    {
        /// <summary>
        /// A curve-fitting regression formula in the form of 
        /// y = b e<sup>m x</sup>
        /// </summary>
        [XmlEnum("exp")]
        Exponential, 

        /// <summary>
        /// A curve-fitting regression formula in the form of 
        /// y = m x + b
        /// </summary>
        [XmlEnum("linear")]
        Linear, 

        /// <summary>
        /// A curve-fitting regression formula in the form of 
        /// y = mln(x) + b
        /// </summary>
        [XmlEnum("log")]
        Logarithmic, 

        /// <summary>
        /// A moving average trendline
        /// </summary>
        [XmlEnum("movingAvg")]
        MovingAverage, 

        /// <summary>
        /// A curve-fitting regression formula in the form of 
        /// y = b + m<sub>1</sub> x + m<sub>2</sub> x<sup>2</sup> + m<sub>3</sub> x<sup>3</sup> + m<sub>4</sub> x<sup>4</sup> + m<sub>5</sub> x<sup>5</sup>
        /// </summary>
        [XmlEnum("poly")]
        Poly, 

        /// <summary>
        /// A curve-fitting regression formula in the form of
        /// y = b x<sup>m</sup>
        /// </summary>
        [XmlEnum("power")]
        Power
    }
}
