using System;
using Drawing = System.Drawing;
using System.Collections;
using com.quinncurtis.chart2dnet;

namespace DorvoTec
{
	/// <summary>
	/// Summary description for StepGraph.
	/// </summary>
	internal class StepGraph : com.quinncurtis.chart2dnet.ChartView 
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		static int nNumPnts = 100;
		public StepGraph()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The loop builds a new dataset on every pass. The last one holds 0..49 in its first
			// 50 slots and zeros after that.
			Dataset1 = new SimpleDataset();
			Point2D LastPoint = new Point2D();
			for(int i=0; i<50; i++)
			{
				xValues[i] = i;
				yValues[i] = i;
				Dataset1 = new SimpleDataset("data",xValues,yValues);
			}
			SetChart();
		}

		/// <summary>
		/// Each StepGraph instance holds its own dataset, so one instance's ActionPerformed only
		/// reinitialises the data that this instance is plotting.
		/// </summary>
		SimpleDataset Dataset1 = null;
		private double[] xValues = new double[StepGraph.nNumPnts];
		private double[] yValues = new double[StepGraph.nNumPnts];
		private double[] zValues = new double[StepGraph.nNumPnts];
		CartesianCoordinates pTransform1 = new CartesianCoordinates();
		LinearAxis xAxis1;
		LinearAxis yAxis1;

		private void SetChart()
		{
			SimpleDataset [] DataArray = {Dataset1};

			System.Drawing.Font aFont;

			aFont = (System.Drawing.Font)new System.Drawing.Font("Segoe UI",8f,System.Drawing.FontStyle.Regular);

			// Autoscaling runs first. The scale settings applied after it override the X range to
			// 0..24 and the Y start to 0.
			pTransform1.AutoScale(DataArray,2,2);

			// sets the size of the chart borders
			pTransform1.SetGraphBorderDiagonal((double)0.15,(double)0.1,(double)0.95,(double)0.8);

			// lower layer chart backgrounds go here
			Background pBackground1 = new Background(pTransform1,(int)0,Drawing.Color.White,Drawing.Color.White,1);
			AddChartObject(pBackground1);

			// layer plot area backgrounds go here
			pTransform1.SetScaleStartY((double)0.0);
			pTransform1.SetScaleStartX((double)0.0);
			pTransform1.SetScaleStopX((double)24.0);

			Background pBackground2 = new Background(pTransform1,(int)1,Drawing.Color.White);
			AddChartObject(pBackground2);

			// axis objects go here

			xAxis1 = new LinearAxis(pTransform1,(int)0);
			xAxis1.SetColor(Drawing.Color.Black);
			xAxis1.SetAxisTickSpace((double)2.0);
			xAxis1.SetAxisMinorTicksPerMajor((int)1);
			xAxis1.SetAxisTicksAttributes((double)0.015,(double)0.025,(int)0);
			AddChartObject(xAxis1);
			yAxis1 = new LinearAxis(pTransform1,(int)1);
			yAxis1.SetColor(Drawing.Color.Black);
			yAxis1.SetAxisTicksAttributes((double)0.015,(double)0.025,(int)0);
			AddChartObject(yAxis1);

			// now the axis labels
			NumericAxisLabels xAxisLabel;
			xAxisLabel = new NumericAxisLabels(xAxis1);
			xAxisLabel.SetColor(Drawing.Color.Black);
			xAxisLabel.SetTextFont(aFont);
			AddChartObject(xAxisLabel);

			System.Drawing.Font aFont2;
			aFont2 = (System.Drawing.Font)new System.Drawing.Font("Segoe UI",7f,System.Drawing.FontStyle.Regular);

			AxisTitle xAxisTitle;
			xAxisTitle = new AxisTitle(xAxis1,aFont2,"Time");
			xAxisTitle.SetColor(Drawing.Color.Black);
			xAxisTitle.SetTextFont(aFont);
			AddChartObject(xAxisTitle);
			AxisTitle yAxisTitle;
			yAxisTitle = new AxisTitle(yAxis1,aFont2,"Value");
			yAxisTitle.SetColor(Drawing.Color.Black);
			yAxisTitle.SetTextFont(aFont);
			AddChartObject(yAxisTitle);
			NumericAxisLabels xAxisLabel2;
			xAxisLabel2 = new NumericAxisLabels(yAxis1);
			xAxisLabel2.SetColor(Drawing.Color.Black);
			xAxisLabel2.SetTextFont(aFont);
			AddChartObject(xAxisLabel2);


			Drawing.Color fillColor1 = Drawing.Color.FromArgb(190, 255, 0,0);
			Drawing.Color fillColor2 = Drawing.Color.FromArgb(190,  0,255,0);
			Drawing.Color fillColor3 = Drawing.Color.FromArgb(190,  0,0,255);

			ChartAttribute chartatt1 = new ChartAttribute(fillColor1, 2.0, Drawing.Drawing2D.DashStyle.Solid, fillColor1);
			Drawing.Color fillColor5 = Drawing.Color.FromArgb(150,Drawing.Color.FromArgb(128, 191, 20));
			ChartAttribute chartatt5 = new ChartAttribute(Drawing.Color.FromArgb(128, 191, 20), 2.0, Drawing.Drawing2D.DashStyle.Solid, fillColor5);
			ChartAttribute chartatt2 = new ChartAttribute(Drawing.Color.FromArgb(128, 191, 20), 2.0, Drawing.Drawing2D.DashStyle.Solid, fillColor5);
			chartatt2.SetFillFlag(true);
			chartatt1.SetFillFlag(true);
			chartatt2.SetLineFlag(true);
			chartatt1.SetLineFlag(true);
			// simple xy chart are all objects get added after axis
			SimpleLinePlot datapoints1 = new SimpleLinePlot(pTransform1,Dataset1,chartatt5);

			// set polygon fill attributes here
			datapoints1.SetStepMode(1);
			// With step mode, the fill reaches down to zero from each point. The (X, 0) points
			// make each step drop to the baseline.
			datapoints1.SetFillBaseValue(0);
			AddChartObject(datapoints1);

			aFont = (System.Drawing.Font)new System.Drawing.Font("Segoe UI",20f,System.Drawing.FontStyle.Bold);

			ChartTitle myTitle;
			myTitle = new ChartTitle(pTransform1,aFont,"");
			myTitle.SetTitleType((int)0);
			myTitle.SetTitlePosition((int)0);
			myTitle.SetColor(System.Drawing.Color.White);
		}

		/// <summary>
		/// Each record becomes two points: (X, 0) and then (Y, Z). The arrays grow when xyz holds
		/// more than nNumPnts / 2 entries.
		/// </summary>
		public void ActionPerformed(System.Collections.ArrayList xyz)
		{
			int i = 0;
			// The arrays keep at least nNumPnts slots. Slots not refilled stay at (0, 0); only the
			// refilled slots are passed into InitDataset.
			for(i=0; i<StepGraph.nNumPnts; i++)
			{
				xValues[i] = 0;
				yValues[i] = 0;
				zValues[i] = 0;
			}
			// This clears the dataset's own buffers before they are refilled from xValues and
			// yValues.
			for(i=0; i<Dataset1.YData.Length; i++)
			{
				Dataset1.XData[i] = 0;
				Dataset1.YData[i] = 0;
			}
			i = 0;
			Point2D LastPoint = new Point2D();
			double X = 0;
			double Y = 0;
			double Z = 0;
			if(2 * xyz.Count > xValues.Length)
			{
				Array.Resize(ref xValues, 2 * xyz.Count);
				Array.Resize(ref yValues, 2 * xyz.Count);
			}
			foreach(DataXYZ iD in xyz)
			{
				X = iD.X;
				Y = iD.Y;
				Z = iD.Z;
				xValues[i] = X;
				yValues[i] = 0;
				i++;
				xValues[i] = Y;
				yValues[i] = Z;
				i++;
			}

			// This reloads only the refilled slots of the arrays, and then
			// rescales the transform and both axes so they fit the new data.
			int nUsed = Math.Max(i, 1);
			Dataset1.InitDataset("data",TrimValues(xValues,nUsed),TrimValues(yValues,nUsed));

			SimpleDataset [] DataArray = {Dataset1};
			pTransform1.AutoScale(Dataset1,2,2);
			xAxis1.CalcAutoAxis();
			yAxis1.CalcAutoAxis();

			UpdateDraw();
		}

		/// <summary>
		/// The text is read as lines split on '\n'. Each line is split on commas. A line with fewer
		/// than three fields is skipped, and so is a line where any of the first three fields fails
		/// double.TryParse. Fields after the third are ignored.
		/// </summary>
		public void ActionPerformed(String text)
		{
			int i = 0;
			string[] splitString = new string[StepGraph.nNumPnts];
			string[] subSplitString = new string[2];
			// This replaces the array allocated on the line above, so the number of lines is not
			// limited to nNumPnts.
			splitString = text.Split('\n');

			for(i=0; i<StepGraph.nNumPnts; i++)
			{
				xValues[i] = 0;
				yValues[i] = 0;
			}
			for(i=0; i<Dataset1.YData.Length; i++)
			{
				Dataset1.XData[i] = 0;
				Dataset1.YData[i] = 0;
			}
			i = 0;
			Point2D LastPoint = new Point2D();
			double X = 0;
			double Y = 0;
			double Z = 0;
			bool XValid = false;
			bool YValid = false;
			bool ZValid = false;

			// Each accepted line adds two points, just like the record overload. The arrays grow
			// to hold two points per line.
			if(2 * splitString.Length > xValues.Length)
			{
				Array.Resize(ref xValues, 2 * splitString.Length);
				Array.Resize(ref yValues, 2 * splitString.Length);
			}
			foreach(string s in splitString)
			{
				string[] XYZ = s.Split(',');
				if(XYZ.Length < 3)
					continue;
				XValid = double.TryParse(XYZ[0],out X);
				YValid = double.TryParse(XYZ[1],out Y);
				ZValid = double.TryParse(XYZ[2],out Z);
				if(XValid)
				{
					if(YValid)
					{
						if(ZValid)
						{
							xValues[i] = X;
							yValues[i] = 0;
							i++;
							xValues[i] = Y;
							yValues[i] = Z;
							i++;
						}
					}
				}
			}

			Dataset1.InitDataset("data",TrimValues(xValues,Math.Max(i,1)),TrimValues(yValues,Math.Max(i,1)));

			SimpleDataset [] DataArray = {Dataset1};
			pTransform1.AutoScale(Dataset1,2,2);
			xAxis1.CalcAutoAxis();
			yAxis1.CalcAutoAxis();

			UpdateDraw();
		}
		private static double[] TrimValues(double[] values, int count)
		{
			double[] result = new double[count];
			Array.Copy(values, result, count);
			return result;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
