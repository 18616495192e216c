/*
 * Converts programmed NC moves to and from machine axis values for simulation. ReverseKin,
 * ReverseKinBevel and EulerAnglesTransform rewrite a move's orientation between angle pairs and
 * tool direction vectors. GetTransform and ApplyTransform turn one position and angle pair into a
 * 4x4 matrix for each kinematic element. All matrices use the row-vector convention: a point is
 * the row [x y z 1] multiplied on the left, translation sits in row 3, and rotations come from
 * axis-angle quaternions. GetTransform fills private matrices that ApplyTransform,
 * GetToolTransfrom and GetMovesTransfrom then read, so it must run first with the same mode;
 * GetToolN also overwrites two of them.
 */
using System;
using System.Collections.Generic;
namespace BeldeNia
{
	/// <summary>
	///  Joints and kinematics
	/// </summary>
	public class ncKin
	{
		#region Variables
		/// <summary>
		/// List of kimenatic elements.
		/// </summary>		
		public List<ncKinElement> Elements = new List<ncKinElement>();
		/// <summary>
		/// Flag: the X axis moves the table.
		/// </summary>
		public bool TableX;
		/// <summary>
		/// Flag: the Y axis moves the table.
		/// </summary>
		public bool TableY;
		/// <summary>
		/// Flag: the Z axis moves the table.
		/// </summary>
		public bool TableZ;
		/// <summary>
		/// Flag to detect cartesian rotation joints.
		/// </summary>
		public bool CartesianRot;
		/// <summary>
		/// Vectors defining the rotation axes.
		/// </summary>
		public ncCoord[] Rot;
		/// <summary>
		/// Origins (pivot points) of the rotation axes.
		/// </summary>
		public ncCoord[] Ori;
		/// <summary>
		/// Reference translation.
		/// </summary>
		public ncCoord RefTranslation;
		/// <summary>
		/// Reference rotation.
		/// </summary>
		public ncCoord RefRotation;

		//Intermediate transformations
		private double[] kr = new double[3];
		/// <summary>
		/// Shared state that GetTransform writes and the other public methods read. Each is a 4x4
		/// row-vector matrix that starts as identity. ks is what GetToolTransfrom returns and ku is
		/// what GetMovesTransfrom returns. kv, kt, kw and kx hold the second rotation, head offsets
		/// and pivot displacements used by ApplyTransform. kr, declared just above, is a per-axis
		/// offset added to non-table translations in ApplyTransform and starts at zeros.
		/// </summary>
		private double[,] ks = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
		private double[,] kt = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
		private double[,] ku = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
		private double[,] kv = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
		private double[,] kw = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
		private double[,] kx = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
		#endregion
		/// <summary>
		/// Constructor to class.
		/// </summary>
		public ncKin()
		{
			// Default axes: the first rotation turns about X and the second about Z, both pivoting
			// at the origin. These only initialise the public fields; the transform methods take
			// their axes and pivots as arguments.
			Rot = new[] { new ncCoord(1.0, 0.0, 0.0), new ncCoord(0.0, 0.0, 1.0) };
			Ori = new[] { new ncCoord(0, 0, 0), new ncCoord(0, 0, 0) };
			RefTranslation = new ncCoord(0, 0, 0);
			RefRotation = new ncCoord(0, 0, 0);
			// All axes start head-moving; setting a Table flag makes GetTransform and
			// ApplyTransform move that axis's translation onto the table matrix ku instead.
			TableX = false;
			TableY = false;
			TableZ = false;
			CartesianRot = false;
		}
		/// <summary>
		/// Calculate table transformation for simulation.
		/// </summary>
		public void GetTransform(double[] comp, ncMove.KinDefinition def, ncMove.KinMode mode, ncCoord xyz, ncCoord abc, ncCoord[] rot, ncCoord[] ori, bool partref = false)
		{
			// Four-axis modes have a single rotary axis, so the second angle is cleared; this
			// writes into the caller's abc object itself.
			if (mode == ncMove.KinMode.FourAxisTable || mode == ncMove.KinMode.FourAxisHead) abc.Y = 0.0;
			switch (mode)
			{
				// With no rotary axes, ks is a pure translation to xyz because BuildMatrix gets no
				// axes. ku and kv are reset to identity on each call.
				case ncMove.KinMode.Standard:
					#region Standard
					//Standard
					if (xyz != null) ks = BuildMatrix(xyz, new ncCoord(0, 0, 0));
					ku = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
					kv = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
					//Partref
					if (!partref)
					{
						// With partref set, ks keeps the full xyz and nothing moves to the table.
						// Otherwise each Table axis swaps roles: ku and kv get the negated
						// position and compensation, and ks keeps only the negated compensation.
						// Example: xyz.X = 100, comp[0] = 5 and TableX give ku[3,0] = 0 - 100 - 5
						// = -105 and ks[3,0] = -5. The ku and kv subtraction must read ks before
						// ks is overwritten.
						if (this.TableX == true)
						{
							ku[3, 0] = ku[3, 0] - ks[3, 0];//Remove effect of translation
							kv[3, 0] = kv[3, 0] - ks[3, 0];//Remove effect of translation
							ks[3, 0] = -comp[0];
							ku[3, 0] = ku[3, 0] - comp[0];
							kv[3, 0] = kv[3, 0] - comp[0];
						}
						if (this.TableY == true)
						{
							ku[3, 1] = ku[3, 1] - ks[3, 1];//Remove effect of translation
							kv[3, 1] = kv[3, 1] - ks[3, 1];//Remove effect of translation
							ks[3, 1] = -comp[1];
							ku[3, 1] = ku[3, 1] - comp[1];
							kv[3, 1] = kv[3, 1] - comp[1];
						}
						if (this.TableZ == true)
						{
							ku[3, 2] = ku[3, 2] - ks[3, 2];//Remove effect of translation
							kv[3, 2] = kv[3, 2] - ks[3, 2];//Remove effect of translation
							ks[3, 2] = -comp[2];
							ku[3, 2] = ku[3, 2] - comp[2];
							kv[3, 2] = kv[3, 2] - comp[2];
						}
					}
					break;
				#endregion
				// ks becomes a plain translation to xyz, because both angles passed are zero and
				// BuildMatrix overwrites its translation row with xyz. ku rotates by both angles
				// about rot[0] and rot[1] through their pivots in ori, and kv by the second angle
				// only. If abc is null, ku and kv keep whatever the previous call left in them.
				case ncMove.KinMode.FourAxisTable:
				case ncMove.KinMode.FiveAxisTableTable:
					#region Table
					if (xyz != null) ks = BuildMatrix(xyz, new ncCoord(0, 0, 0), rot, ori);
					if (abc != null)
					{
						ku = BuildMatrix(null, new ncCoord(abc.X, abc.Y, 0), rot, ori);
						kv = BuildMatrix(null, new ncCoord(0, abc.Y, 0), rot, ori);
					}
					// This is the same table swap as in the Standard case, but partref is not
					// consulted here. The subtractions also start from the pivot translation
					// already in ku and kv rather than from zero.
					if (this.TableX == true)
					{
						ku[3, 0] = ku[3, 0] - ks[3, 0];//Remove effect of translation
						kv[3, 0] = kv[3, 0] - ks[3, 0];//Remove effect of translation
						ks[3, 0] = -comp[0];
						ku[3, 0] = ku[3, 0] - comp[0];
						kv[3, 0] = kv[3, 0] - comp[0];
					}
					if (this.TableY == true)
					{
						ku[3, 1] = ku[3, 1] - ks[3, 1];//Remove effect of translation
						kv[3, 1] = kv[3, 1] - ks[3, 1];//Remove effect of translation
						ks[3, 1] = -comp[1];
						ku[3, 1] = ku[3, 1] - comp[1];
						kv[3, 1] = kv[3, 1] - comp[1];
					}
					if (this.TableZ == true)
					{
						ku[3, 2] = ku[3, 2] - ks[3, 2];//Remove effect of translation
						kv[3, 2] = kv[3, 2] - ks[3, 2];//Remove effect of translation
						ks[3, 2] = -comp[2];
						ku[3, 2] = ku[3, 2] - comp[2];
						kv[3, 2] = kv[3, 2] - comp[2];
					}
					break;
				#endregion
				case ncMove.KinMode.FiveAxisTableHead:
					#region Table_Transformation_FiveAxis_Head
					// compShift is a pure translation by -comp. Premultiplying it (row-vector
					// convention) gives ks the translation xyz - comp·R, with comp rotated by the
					// head angle abc.Y. ku turns by abc.X about rot[0] through ori[0], and kv is
					// ks before compensation. If xyz or abc is null, the matrices stay as the
					// previous call left them.
					if (def == ncMove.KinDefinition.HeadRCP)
					{
						if (xyz != null && abc != null)
						{
							double[,] compShift = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
							compShift[3, 0] = compShift[3, 0] - comp[0];
							compShift[3, 1] = compShift[3, 1] - comp[1];
							compShift[3, 2] = compShift[3, 2] - comp[2];
							ks = BuildMatrix(xyz, new ncCoord(0, abc.Y, 0), rot, ori);
							ks = Multiply(compShift, ks);
							ku = BuildMatrix(null, new ncCoord(abc.X, 0, 0), rot, ori);
							kv = BuildMatrix(xyz, new ncCoord(0, abc.Y, 0), rot, ori);
						}
						// kv's translation equals xyz here, so each Table axis moves xyz out of ks
						// into ku and zeroes kv on that axis. Example: xyz.X = 100 with a rotated
						// compensation X of 5 gives ks[3,0] = 100 - 5 - 100 = -5, and ku[3,0]
						// becomes its pivot term minus 100.
						if (this.TableX == true)
						{
							ks[3, 0] = ks[3, 0] - kv[3, 0];
							ku[3, 0] = ku[3, 0] - kv[3, 0];
							kv[3, 0] = 0;
						}
						if (this.TableY == true)
						{
							ks[3, 1] = ks[3, 1] - kv[3, 1];
							ku[3, 1] = ku[3, 1] - kv[3, 1];
							kv[3, 1] = 0;
						}
						if (this.TableZ == true)
						{
							ks[3, 2] = ks[3, 2] - kv[3, 2];
							ku[3, 2] = ku[3, 2] - kv[3, 2];
							kv[3, 2] = 0;
						}
					}
					else
					{
						// For other definitions, ks is the head matrix at xyz turned by abc.Y, and
						// kv adds the compensation rotated by that head, giving kv the translation
						// xyz + comp·R. ku gets a zero xyz, so BuildMatrix overwrites its pivot
						// translation and leaves ku a pure rotation by abc.X.
						ks = BuildMatrix(xyz, new ncCoord(0, abc.Y, 0), rot, ori);
						double[,] compShift = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
						compShift[3, 0] = compShift[3, 0] + comp[0];
						compShift[3, 1] = compShift[3, 1] + comp[1];
						compShift[3, 2] = compShift[3, 2] + comp[2];
						kv = Multiply(compShift, ks);
						ku = BuildMatrix(new ncCoord(0, 0, 0), new ncCoord(abc.X, 0, 0), rot, ori);
						//pivot TCP
						kx = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
						// kx ends up holding only how far ori[1] moves when rotated by abc.Y about
						// an axis through the origin. It shifts by ori[1], rotates, then shifts
						// back, so its translation row is ori[1]·R - ori[1], which is zero when
						// abc.Y is 0.
						kx[3, 0] = kx[3, 0] + ori[1].X;
						kx[3, 1] = kx[3, 1] + ori[1].Y;
						kx[3, 2] = kx[3, 2] + ori[1].Z;
						kx = Multiply(kx, BuildMatrix(new ncCoord(0, 0, 0), new ncCoord(0, abc.Y, 0), rot, new[] { new ncCoord(0, 0, 0), new ncCoord(0, 0, 0) }));
						kx[3, 0] = kx[3, 0] - ori[1].X;
						kx[3, 1] = kx[3, 1] - ori[1].Y;
						kx[3, 2] = kx[3, 2] - ori[1].Z;
						// For each Table axis, kv's translation is removed from ks and ku and then
						// zeroed. All three then get the same correction, ori[1] minus kx's
						// translation, added on that axis.
						if (this.TableX == true)
						{
							ks[3, 0] = ks[3, 0] - kv[3, 0];
							ku[3, 0] = ku[3, 0] - kv[3, 0];
							kv[3, 0] = 0;
							ks[3, 0] = ks[3, 0] + (ori[1].X - kx[3, 0]);
							ku[3, 0] = ku[3, 0] + (ori[1].X - kx[3, 0]);
							kv[3, 0] = kv[3, 0] + (ori[1].X - kx[3, 0]);
						}
						if (this.TableY == true)
						{
							ks[3, 1] = ks[3, 1] - kv[3, 1];
							ku[3, 1] = ku[3, 1] - kv[3, 1];
							kv[3, 1] = 0;
							ks[3, 1] = ks[3, 1] + (ori[1].Y - kx[3, 1]);
							ku[3, 1] = ku[3, 1] + (ori[1].Y - kx[3, 1]);
							kv[3, 1] = kv[3, 1] + (ori[1].Y - kx[3, 1]);
						}
						if (this.TableZ == true)
						{
							ks[3, 2] = ks[3, 2] - kv[3, 2];
							ku[3, 2] = ku[3, 2] - kv[3, 2];
							kv[3, 2] = 0;
							ks[3, 2] = ks[3, 2] + (ori[1].Z - kx[3, 2]);
							ku[3, 2] = ku[3, 2] + (ori[1].Z - kx[3, 2]);
							kv[3, 2] = kv[3, 2] + (ori[1].Z - kx[3, 2]);
						}
					}
					break;
				#endregion
				case ncMove.KinMode.FourAxisHead:
				case ncMove.KinMode.FiveAxisHeadHead:
				case ncMove.KinMode.Bevel:
					#region Head
					// Bevel moves carry a direction vector in abc, and ReverseKinBevel replaces it
					// with two angles. abc is a by-value parameter here, so only this method's
					// local reference changes; the caller's object is left as it was.
					if (mode == ncMove.KinMode.Bevel)
					{
						ReverseKinBevel(ref abc, rot);
					}
					if (def == ncMove.KinDefinition.HeadRCP)
					{
						// kt briefly refers to the same array as ks. The next assignment gives ks
						// a new array from Multiply, so kt keeps the uncompensated head matrix:
						// translation xyz, rotated by both angles.
						ks = BuildMatrix(xyz, abc, rot, ori);
						kt = ks;
						#region Preserve Original Machine Head RCP
						double[,] compShift = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
						compShift[3, 0] = compShift[3, 0] - comp[0];
						compShift[3, 1] = compShift[3, 1] - comp[1];
						compShift[3, 2] = compShift[3, 2] - comp[2];
						// ks's translation becomes xyz - comp·R, the compensation turned by both
						// head axes.
						ks = Multiply(compShift, ks);
						kv = BuildMatrix(xyz, new ncCoord(0, abc.Y, 0), rot, ori);
						ku = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
						#endregion
						// As in the table-head case, kv's translation is xyz. Each Table axis
						// therefore moves xyz out of ks into ku and zeroes it in kv, which leaves
						// ks with only the rotated compensation.
						if (this.TableX == true)
						{
							ks[3, 0] = ks[3, 0] - kv[3, 0];
							ku[3, 0] = ku[3, 0] - kv[3, 0];
							kv[3, 0] = 0;
						}
						if (this.TableY == true)
						{
							ks[3, 1] = ks[3, 1] - kv[3, 1];
							ku[3, 1] = ku[3, 1] - kv[3, 1];
							kv[3, 1] = 0;
						}
						if (this.TableZ == true)
						{
							ks[3, 2] = ks[3, 2] - kv[3, 2];
							ku[3, 2] = ku[3, 2] - kv[3, 2];
							kv[3, 2] = 0;
						}
					}
					else
					{
						// In the RTCP definition, ks is the head matrix at xyz. kt adds the
						// compensation rotated by both angles, giving translation xyz + comp·R,
						// and kv rotates by the second angle only.
						ks = BuildMatrix(xyz, abc, rot, ori);
						#region Preserve Original Machine Head RTCP
						double[,] compShift = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
						compShift[3, 0] = compShift[3, 0] + comp[0];
						compShift[3, 1] = compShift[3, 1] + comp[1];
						compShift[3, 2] = compShift[3, 2] + comp[2];
						kt = Multiply(compShift, ks);
						kv = BuildMatrix(xyz, new ncCoord(0, abc.Y, 0), rot, ori);
						// kw and kx hold pivot displacements, each built as shift, rotate about an
						// axis through the origin, then shift back. kw's translation is ori[0]·R -
						// ori[0] for both angles, and kx's is ori[1]·R - ori[1] for abc.Y alone.
						// Zero angles give zero displacement.
						kw = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
						kw[3, 0] = kw[3, 0] + ori[0].X;
						kw[3, 1] = kw[3, 1] + ori[0].Y;
						kw[3, 2] = kw[3, 2] + ori[0].Z;
						kw = Multiply(kw, BuildMatrix(new ncCoord(0, 0, 0), abc, rot, new[] { new ncCoord(0, 0, 0), new ncCoord(0, 0, 0) }));
						kw[3, 0] = kw[3, 0] - ori[0].X;
						kw[3, 1] = kw[3, 1] - ori[0].Y;
						kw[3, 2] = kw[3, 2] - ori[0].Z;
						kx = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
						kx[3, 0] = kx[3, 0] + ori[1].X;
						kx[3, 1] = kx[3, 1] + ori[1].Y;
						kx[3, 2] = kx[3, 2] + ori[1].Z;
						kx = Multiply(kx, BuildMatrix(new ncCoord(0, 0, 0), new ncCoord(0, abc.Y, 0), rot, new[] { new ncCoord(0, 0, 0), new ncCoord(0, 0, 0) }));
						kx[3, 0] = kx[3, 0] - ori[1].X;
						kx[3, 1] = kx[3, 1] - ori[1].Y;
						kx[3, 2] = kx[3, 2] - ori[1].Z;
						#endregion
						// ku starts as identity, so on Table axes it holds only the negated head
						// offset kw + kt. ks loses the same amount; since ks's translation was
						// xyz, ks[3,n] becomes -(kw + comp·R) on those axes.
						ku = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
						if (this.TableX == true)
						{
							ku[3, 0] = ku[3, 0] - (kw[3, 0] + kt[3, 0]);
							ks[3, 0] = ks[3, 0] - (kw[3, 0] + kt[3, 0]);
						}
						if (this.TableY == true)
						{
							ku[3, 1] = ku[3, 1] - (kw[3, 1] + kt[3, 1]);
							ks[3, 1] = ks[3, 1] - (kw[3, 1] + kt[3, 1]);
						}
						if (this.TableZ == true)
						{
							ku[3, 2] = ku[3, 2] - (kw[3, 2] + kt[3, 2]);
							ks[3, 2] = ks[3, 2] - (kw[3, 2] + kt[3, 2]);
						}
					}
					break;
					#endregion
			}
		}
		/// <summary>
		/// Returns the transformation matrix ready to apply.
		/// </summary>
		/// <returns>Transformation matrix.</returns>
		public List<double[,]> ApplyTransform(double[] comp, ncMove.KinMode mode)
		{
			// Builds one matrix for each entry of Elements, in the same order, from the state
			// GetTransform left; an empty Elements gives an empty list. kc is ku's 3x3 rotation
			// with zero translation, so its transpose undoes ku's orientation for Cartesian
			// elements.
			List<double[,]> kout = new List<double[,]>();
			double[,] kc = new double[,] { { ku[0, 0], ku[0, 1], ku[0, 2], 0 }, { ku[1, 0], ku[1, 1], ku[1, 2], 0 }, { ku[2, 0], ku[2, 1], ku[2, 2], 0 }, { 0, 0, 0, 1 } };
			foreach (ncKinElement kinel in Elements)
			{
				// Each element starts from identity. Linear elements fill only the translation
				// entries of the axes they name and leave the others at zero.
				double[,] ktfout = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
				switch (mode)
				{
					case ncMove.KinMode.Standard:
					case ncMove.KinMode.FourAxisTable:
					case ncMove.KinMode.FiveAxisTableTable:
						#region Stardard_and_Table
						// A linear element on a Table axis takes ku's translation; on a head axis
						// it takes ks plus kr plus comp. Example: in Standard with xyz.X = 100,
						// comp[0] = 5 and no TableX, ks[3,0] is 100, so the element gets 105.
						switch (kinel.Type)
						{
							case ncKinElement.ElementType.XYZ:
								if (this.TableX == true) ktfout[3, 0] = ku[3, 0];
								else
								{
									ktfout[3, 0] = ks[3, 0] + kr[0];
									ktfout[3, 0] = ktfout[3, 0] + comp[0];
								}
								if (this.TableY == true) ktfout[3, 1] = ku[3, 1];
								else
								{
									ktfout[3, 1] = ks[3, 1] + kr[1];
									ktfout[3, 1] = ktfout[3, 1] + comp[1];
								}
								if (this.TableZ == true) ktfout[3, 2] = ku[3, 2];
								else
								{
									ktfout[3, 2] = ks[3, 2] + kr[2];
									ktfout[3, 2] = ktfout[3, 2] + comp[2];
								}
								break;
							case ncKinElement.ElementType.XY:
								if (this.TableX == true) ktfout[3, 0] = ku[3, 0];
								else
								{
									ktfout[3, 0] = ks[3, 0] + kr[0];
									ktfout[3, 0] = ktfout[3, 0] + comp[0];
								}
								if (this.TableY == true) ktfout[3, 1] = ku[3, 1];
								else
								{
									ktfout[3, 1] = ks[3, 1] + kr[1];
									ktfout[3, 1] = ktfout[3, 1] + comp[1];
								}
								break;
							case ncKinElement.ElementType.XZ:
								if (this.TableX == true) ktfout[3, 0] = ku[3, 0];
								else
								{
									ktfout[3, 0] = ks[3, 0] + kr[0];
									ktfout[3, 0] = ktfout[3, 0] + comp[0];
								}
								if (this.TableZ == true) ktfout[3, 2] = ku[3, 2];
								else
								{
									ktfout[3, 2] = ks[3, 2] + kr[2];
									ktfout[3, 2] = ktfout[3, 2] + comp[2];
								}
								break;
							case ncKinElement.ElementType.YZ:
								if (this.TableY == true) ktfout[3, 1] = ku[3, 1];
								else
								{
									ktfout[3, 1] = ks[3, 1] + kr[1];
									ktfout[3, 1] = ktfout[3, 1] + comp[1];
								}
								if (this.TableZ == true) ktfout[3, 2] = ku[3, 2];
								else
								{
									ktfout[3, 2] = ks[3, 2] + kr[2];
									ktfout[3, 2] = ktfout[3, 2] + comp[2];
								}
								break;
							case ncKinElement.ElementType.X:
								if (this.TableX == true) ktfout[3, 0] = ku[3, 0];
								else
								{
									ktfout[3, 0] = ks[3, 0] + kr[0];
									ktfout[3, 0] = ktfout[3, 0] + comp[0];
								}
								break;
							case ncKinElement.ElementType.Y:
								if (this.TableY == true) ktfout[3, 1] = ku[3, 1];
								else
								{
									ktfout[3, 1] = ks[3, 1] + kr[1];
									ktfout[3, 1] = ktfout[3, 1] + comp[1];
								}
								break;
							case ncKinElement.ElementType.Z:
								if (this.TableZ == true) ktfout[3, 2] = ku[3, 2];
								else
								{
									ktfout[3, 2] = ks[3, 2] + kr[2];
									ktfout[3, 2] = ktfout[3, 2] + comp[2];
								}
								break;
							// Rotary elements receive the ku and kv arrays themselves, not copies.
							// Any later in-place change to those fields also changes matrices
							// already returned.
							case ncKinElement.ElementType.ROT_1:
								ktfout = ku;
								break;
							case ncKinElement.ElementType.ROT_2:
								ktfout = kv;
								break;
						}
						break;
					#endregion
					case ncMove.KinMode.FiveAxisTableHead:
						#region Table_Transformation_FiveAxis_Head
						// In table-head mode, Table axes use ku; head axes use kv's translation
						// plus kx's pivot displacement.
						switch (kinel.Type)
						{
							case ncKinElement.ElementType.XYZ:
								if (this.TableX == true) ktfout[3, 0] = ku[3, 0];
								else ktfout[3, 0] = kv[3, 0] + kx[3, 0];
								if (this.TableY == true) ktfout[3, 1] = ku[3, 1];
								else ktfout[3, 1] = kv[3, 1] + kx[3, 1];
								if (this.TableZ == true) ktfout[3, 2] = ku[3, 2];
								else ktfout[3, 2] = kv[3, 2] + kx[3, 2];
								break;
							case ncKinElement.ElementType.XY:
								if (this.TableX == true) ktfout[3, 0] = ku[3, 0];
								else ktfout[3, 0] = kv[3, 0] + kx[3, 0];
								if (this.TableY == true) ktfout[3, 1] = ku[3, 1];
								else ktfout[3, 1] = kv[3, 1] + kx[3, 1];
								break;
							case ncKinElement.ElementType.XZ:
								if (this.TableX == true) ktfout[3, 0] = ku[3, 0];
								else ktfout[3, 0] = kv[3, 0] + kx[3, 0];
								if (this.TableZ == true) ktfout[3, 2] = ku[3, 2];
								else ktfout[3, 2] = kv[3, 2] + kx[3, 2];
								break;
							case ncKinElement.ElementType.YZ:
								if (this.TableY == true) ktfout[3, 1] = ku[3, 1];
								else ktfout[3, 1] = kv[3, 1] + kx[3, 1];
								if (this.TableZ == true) ktfout[3, 2] = ku[3, 2];
								else ktfout[3, 2] = kv[3, 2] + kx[3, 2];
								break;
							case ncKinElement.ElementType.X:
								if (this.TableX == true) ktfout[3, 0] = ku[3, 0];
								else ktfout[3, 0] = kv[3, 0] + kx[3, 0];
								break;
							case ncKinElement.ElementType.Y:
								if (this.TableY == true) ktfout[3, 1] = ku[3, 1];
								else ktfout[3, 1] = kv[3, 1] + kx[3, 1];
								break;
							case ncKinElement.ElementType.Z:
								if (this.TableZ == true) ktfout[3, 2] = ku[3, 2];
								else ktfout[3, 2] = kv[3, 2] + kx[3, 2];
								break;
							case ncKinElement.ElementType.ROT_1:
								ktfout = ku;
								break;
							case ncKinElement.ElementType.ROT_2:
								ktfout = kv;
								break;
						}
						break;
					#endregion
					case ncMove.KinMode.FourAxisHead:
					case ncMove.KinMode.FiveAxisHeadHead:
					case ncMove.KinMode.Bevel:
						#region Head
						// In head modes, head axes use kt's translation plus kr plus kw's
						// translation, and Table axes use ku.
						switch (kinel.Type)
						{
							case ncKinElement.ElementType.XYZ:
								if (this.TableX == true) ktfout[3, 0] = ku[3, 0];
								else ktfout[3, 0] = kt[3, 0] + kr[0] + kw[3, 0];
								if (this.TableY == true) ktfout[3, 1] = ku[3, 1];
								else ktfout[3, 1] = kt[3, 1] + kr[1] + kw[3, 1];
								if (this.TableZ == true) ktfout[3, 2] = ku[3, 2];
								else ktfout[3, 2] = kt[3, 2] + kr[2] + kw[3, 2];
								break;
							case ncKinElement.ElementType.XY:
								if (this.TableX == true) ktfout[3, 0] = ku[3, 0];
								else ktfout[3, 0] = kt[3, 0] + kr[0] + kw[3, 0];
								if (this.TableY == true) ktfout[3, 1] = ku[3, 1];
								else ktfout[3, 1] = kt[3, 1] + kr[1] + kw[3, 1];
								break;
							case ncKinElement.ElementType.XZ:
								if (this.TableX == true) ktfout[3, 0] = ku[3, 0];
								else ktfout[3, 0] = kt[3, 0] + kr[0] + kw[3, 0];
								if (this.TableZ == true) ktfout[3, 2] = ku[3, 2];
								else ktfout[3, 2] = kt[3, 2] + kr[1] + kw[3, 2];
								break;
							case ncKinElement.ElementType.YZ:
								if (this.TableY == true) ktfout[3, 1] = ku[3, 1];
								else ktfout[3, 1] = kt[3, 1] + kr[1] + kw[3, 1];
								if (this.TableZ == true) ktfout[3, 2] = ku[3, 2];
								else ktfout[3, 2] = kt[3, 2] + kr[2] + kw[3, 2];
								break;
							case ncKinElement.ElementType.X:
								if (this.TableX == true) ktfout[3, 0] = ku[3, 0];
								else ktfout[3, 0] = kt[3, 0] + kr[0] + kw[3, 0];
								break;
							case ncKinElement.ElementType.Y:
								if (this.TableY == true) ktfout[3, 1] = ku[3, 1];
								else ktfout[3, 1] = kt[3, 1] + kr[1] + kw[3, 1];
								break;
							case ncKinElement.ElementType.Z:
								if (this.TableZ == true) ktfout[3, 2] = ku[3, 2];
								else ktfout[3, 2] = kt[3, 2] + kr[2] + kw[3, 2];
								break;
							// ktfout refers to kt itself, so these writes change kt in place. On a
							// Table axis the expression evaluates to kt - (kw + kt) = -kw. Later
							// elements in this loop, and a repeated call without a new
							// GetTransform, read this modified kt, so the order of Elements
							// matters.
							case ncKinElement.ElementType.ROT_1:
								ktfout = kt;
								if (this.TableX == true) ktfout[3, 0] = ktfout[3, 0] - (kw[3, 0] + kt[3, 0]);
								else ktfout[3, 0] = ktfout[3, 0] + kr[0];
								if (this.TableY == true) ktfout[3, 1] = ktfout[3, 1] - (kw[3, 1] + kt[3, 1]);
								else ktfout[3, 1] = ktfout[3, 1] + kr[1];
								if (this.TableZ == true) ktfout[3, 2] = ktfout[3, 2] - (kw[3, 2] + kt[3, 2]);
								else ktfout[3, 2] = ktfout[3, 2] + kr[2];
								break;
							// ktfout refers to kv, so kv's translation is overwritten in place:
							// -kx on Table axes, otherwise the head translation used above minus
							// kx. This reads kt, which a preceding ROT_1 element may already have
							// shifted by kr or replaced with -kw.
							case ncKinElement.ElementType.ROT_2:
								ktfout = kv;
								if (this.TableX == true) ktfout[3, 0] = -kx[3, 0];
								else ktfout[3, 0] = kt[3, 0] + kr[0] + kw[3, 0] - kx[3, 0];
								if (this.TableY == true) ktfout[3, 1] = -kx[3, 1];
								else ktfout[3, 1] = kt[3, 1] + kr[1] + kw[3, 1] - kx[3, 1];
								if (this.TableZ == true) ktfout[3, 2] = -kx[3, 2];
								else ktfout[3, 2] = kt[3, 2] + kr[2] + kw[3, 2] - kx[3, 2];
								break;
						}
						break;
						#endregion
				}
				// Cartesian elements have ku's rotation removed by multiplying with the transposed
				// rotation block, since a rotation's transpose is its inverse.
				if (this.CartesianRot == true && kinel.IsCartesian == true) kout.Add(Multiply(ktfout, Transpose(kc)));
				else kout.Add(ktfout);
			}
			return kout;
		}
		/// <summary>
		/// Sets the kinematic compensation of every movement to the origin of the second rotation axis.
		/// </summary>
		public void HeadRCP(ref List<ncMove> movelist, ncCoord[] ori)
		{
			// Each move gets its own new coordinate copied from ori[1], so a later edit to one
			// move's KinCompensation does not reach ori or the other moves.
			foreach (ncMove move in movelist)
			{
				move.KinCompensation = new ncCoord(ori[1].X, ori[1].Y, ori[1].Z);
			}
		}
		/// <summary>
		/// Modify machining movements depending of workin mode.
		/// </summary>
		public void ReverseKin(ref List<ncMove> movelist, ncCoord[] rot, ncCoord[] ori)
		{
			#region Set rotation
			// swappedRot and swappedOri hold the two axes in reverse order, with index 2 left
			// null. They are used to build non-head orientations in which the second axis is
			// applied first.
			ncCoord[] swappedRot = new ncCoord[3];
			ncCoord[] swappedOri = new ncCoord[3];
			swappedRot[0] = rot[1].Clone();
			swappedRot[1] = rot[0].Clone();
			swappedOri[0] = ori[1].Clone();
			swappedOri[1] = ori[0].Clone();
			#endregion
			// prevP and prevA carry the previous move's results. From the second move on, A0 and
			// P0 become that move's values; the first move keeps the A0 and P0 it came with.
			ncCoord prevP = new ncCoord(0.0, 0.0, 0.0);
			ncCoord prevA = new ncCoord(0.0, 0.0, 0.0);
			bool isfirst = true;
			#region variables
			double[] axis1 = { 0, 0, 0 };//Relative plane components of 1st table rotation axis (w.r.t. XYZ)
			double[] axis2 = { 0, 0, 0 };//Relative plane components of 2nd table rotation axis (w.r.t. XYZ)
			double angle1 = 0, angle2 = 0;
			#endregion
			for (int i = 0; i < movelist.Count; i++)
			{
				if (isfirst == false)
				{
					movelist[i].A0 = prevA.Clone();
					movelist[i].P0 = prevP.Clone();
				}
				isfirst = false;
				//reset angles
				angle1 = 0;
				angle2 = 0;
				// Table-head moves solve with the axes swapped, so angle1 belongs to rot[1] and
				// angle2 to rot[0]. New arrays are built for each move, so normalising them in
				// place leaves rot untouched.
				if (movelist[i].Mode == ncMove.KinMode.FiveAxisTableHead)
				{
					axis1 = new double[] { rot[1].X, rot[1].Y, rot[1].Z };
					axis2 = new double[] { rot[0].X, rot[0].Y, rot[0].Z };
				}
				else
				{
					axis1 = new double[] { rot[0].X, rot[0].Y, rot[0].Z };
					axis2 = new double[] { rot[1].X, rot[1].Y, rot[1].Z };
				}
				axis1 = Normalize(axis1);//normalize
				axis2 = Normalize(axis2);//normalize
				// Orientation is solved only when some component of A exceeds 0.001 in magnitude;
				// otherwise both angles stay 0.
				if (!(Math.Abs(movelist[i].A.X) <= 0.001 && Math.Abs(movelist[i].A.Y) <= 0.001 && Math.Abs(movelist[i].A.Z) <= 0.001))
				{
					double[] n;
					// n is the tool direction in machine coordinates. DirVector moves already hold
					// it in A; every other definition rotates the Z unit vector by A through its
					// axis chain.
					if (movelist[i].KinDef == ncMove.KinDefinition.DirVector)
					{
						n = new double[] { movelist[i].A.X, movelist[i].A.Y, movelist[i].A.Z };
					}
					else if (movelist[i].KinDef == ncMove.KinDefinition.TableTCP)
					{
						//Pivot TCP at machine reference (switch rotations)
						swappedRot[0] = new ncCoord(1, 0, 0);
						// TableTCP uses fixed axes, X then Z, pivoting at the origin. These
						// assignments persist in swappedRot and swappedOri for the rest of the
						// loop, so later moves that take the next branch also use them instead of
						// the reversed machine axes.
						swappedRot[1] = new ncCoord(0, 0, 1);
						swappedOri[0] = new ncCoord(0, 0, 0);
						swappedOri[1] = new ncCoord(0, 0, 0);
						double[,] rotMatrix = BuildMatrix(null, new ncCoord(movelist[i].A.X, movelist[i].A.Y, 0), swappedRot, swappedOri);
						n = MultiplyVector(rotMatrix, new[] { 0.0, 0.0, 1.0 });
					}
					else if (movelist[i].Mode != ncMove.KinMode.FiveAxisHeadHead && movelist[i].Mode != ncMove.KinMode.FourAxisHead)
					{
						//pivot MCS "point of rotation"
						double[,] rotMatrix = BuildMatrix(null, new ncCoord(movelist[i].A.Y, movelist[i].A.X, 0), swappedRot, swappedOri);
						// The matrix above pairs A.Y with swappedRot[0], which is rot[1], and A.X
						// with rot[0]. Each angle keeps its own axis, but the second axis is
						// applied first.
						n = MultiplyVector(rotMatrix, new double[] { 0.0, 0.0, 1.0 });
					}
					else
					{
						//pivot TCP at tool
						double[,] rotMatrix = BuildMatrix(null, movelist[i].A, rot, ori);
						// Head modes rotate by A in machine order with the real pivots. The pivots
						// do not affect n, because MultiplyVector ignores the translation row.
						n = MultiplyVector(rotMatrix, new double[] { 0.0, 0.0, 1.0 });
					}
					// allowOrthogonal is off for table-head, so the solver's branch for two
					// horizontal axes is skipped there.
					if (movelist[i].Mode == ncMove.KinMode.FiveAxisTableHead) SolveAngles(n, ref angle1, ref angle2, false);
					else SolveAngles(n, ref angle1, ref angle2, true);
				}
				//Invalid options
				if (movelist[i].Mode == ncMove.KinMode.Standard)
				{
					// Standard has no rotary axes, so any solved angles are dropped. Standard and
					// Bevel moves match none of the apply blocks below, so their A stays as given
					// apart from the wrap step.
					angle1 = 0.0;
					angle2 = 0.0;
				}
				else if (movelist[i].Mode == ncMove.KinMode.FourAxisTable)
				{
					// 178.2 degrees is 0.99·π. With one table axis, a solution whose |angle2|
					// exceeds that has the first angle's sign reversed instead, and angle2 is then
					// cleared.
					if (angle2 > Math.PI * 178.2 / 180.0 || angle2 < -Math.PI * 178.2 / 180.0) angle1 = -angle1;
					angle2 = 0.0;
				}
				else if (movelist[i].Mode == ncMove.KinMode.FourAxisHead)
				{
					angle2 = 0.0;
				}
				else if (movelist[i].Mode == ncMove.KinMode.FiveAxisTableHead)
				{
					// Keeps angle1 within about ±178.2 degrees by shifting it π toward zero and
					// negating angle2. Example: angle1 = 179° and angle2 = 30° become -1° and
					// -30°.
					if (angle1 > Math.PI * 178.2 / 180.0)
					{
						angle2 = -angle2;
						angle1 = angle1 - Math.PI;
					}
					if (angle1 < -Math.PI * 178.2 / 180.0)
					{
						angle2 = -angle2;
						angle1 = angle1 + Math.PI;
					}
				}
				//apply
				if (movelist[i].Mode == ncMove.KinMode.FourAxisTable || movelist[i].Mode == ncMove.KinMode.FiveAxisTableTable)
				{
					// Table modes store the negated solution. If rot[0] is within 1e-6 of ±Z,
					// angle2 is about zero and angle1 is not, five-axis table moves keep their
					// start angles A0 instead.
					movelist[i].A = new ncCoord(-angle1, -angle2, 0.0);
					if (Math.Abs(Math.Abs(rot[0].Z) - 1.0) < 0.000001 && Math.Abs(angle2) < 0.000001 && Math.Abs(angle1) > 0.000001)//Singularity
					{
						if (movelist[i].Mode == ncMove.KinMode.FiveAxisTableTable) movelist[i].A = movelist[i].A0.Clone();
					}
					// P is turned by the new angles. The zero xyz makes BuildMatrix overwrite the
					// pivot translation, so the rotation is about axes through the origin and ori
					// has no effect here.
					double[,] pointMatrix = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { movelist[i].P.X, movelist[i].P.Y, movelist[i].P.Z, 1.0 } };
					double[,] rotatedPoint = Multiply(pointMatrix, BuildMatrix(new ncCoord(0, 0, 0), movelist[i].A, rot, ori));
					movelist[i].P = new ncCoord(rotatedPoint[3, 0], rotatedPoint[3, 1], rotatedPoint[3, 2]);
					// Circular moves also rotate C and the vector a the same way, and their
					// working plane is then marked CUSTOM.
					if (movelist[i].Type == ncMove.MoveType.CircularCCW || movelist[i].Type == ncMove.MoveType.CircularCW || movelist[i].Type == ncMove.MoveType.CircularAPT)
					{
						pointMatrix = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { movelist[i].C.X, movelist[i].C.Y, movelist[i].C.Z, 1.0 } };
						rotatedPoint = Multiply(pointMatrix, BuildMatrix(new ncCoord(0, 0, 0), movelist[i].A, rot, ori));
						movelist[i].C = new ncCoord(rotatedPoint[3, 0], rotatedPoint[3, 1], rotatedPoint[3, 2]);
						if (movelist[i].WorkPlane == ncMove.WorkingPlane.XY) pointMatrix = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 1.0, 1.0 } };
						else if (movelist[i].WorkPlane == ncMove.WorkingPlane.XZ) pointMatrix = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 1.0, 0.0, 1.0 } };
						else if (movelist[i].WorkPlane == ncMove.WorkingPlane.YZ) pointMatrix = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 1.0, 0.0, 0.0, 1.0 } };
						// The vector rotated is the move's own a for CircularAPT; otherwise it is
						// the unit normal of the working plane, with Z used for XY and any other
						// plane. It sits in row 3 with a 1 in the last column, and the rotation
						// matrix has zero translation, so the result is just the rotated vector.
						if (movelist[i].Type == ncMove.MoveType.CircularAPT)
						{
							pointMatrix = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { movelist[i].a.X, movelist[i].a.Y, movelist[i].a.Z, 1.0 } };
						}
						else
						{
							if (movelist[i].WorkPlane == ncMove.WorkingPlane.YZ) pointMatrix = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 1.0, 0.0, 0.0, 1.0 } };
							else if (movelist[i].WorkPlane == ncMove.WorkingPlane.XZ) pointMatrix = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 1.0, 0.0, 1.0 } };
							else pointMatrix = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 1.0, 1.0 } };
						}
						rotatedPoint = Multiply(pointMatrix, BuildMatrix(new ncCoord(0, 0, 0), movelist[i].A, rot, ori));
						movelist[i].a = new ncCoord(rotatedPoint[3, 0], rotatedPoint[3, 1], rotatedPoint[3, 2]);
						movelist[i].WorkPlane = ncMove.WorkingPlane.CUSTOM;
					}
				}
				if (movelist[i].Mode == ncMove.KinMode.FiveAxisTableHead)
				{
					// The first component comes from angle2, which was solved on rot[0], negated;
					// the second is angle1, solved on rot[1]. The start angles are kept whenever
					// rot[0] is ±Z, angle1 is about zero and angle2 is not.
					movelist[i].A = new ncCoord(-angle2, angle1, 0.0);
					if (Math.Abs(Math.Abs(rot[0].Z) - 1.0) < 0.000001 && Math.Abs(angle1) < 0.000001 && Math.Abs(angle2) > 0.000001)//Singularity
					{
						movelist[i].A = movelist[i].A0.Clone();
					}
					double[,] pointMatrix = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { movelist[i].P.X, movelist[i].P.Y, movelist[i].P.Z, 1.0 } };
					// Only A.X, about rot[0], turns the program points; the angle about rot[1] is
					// left out of this rotation.
					double[,] rotatedPoint = Multiply(pointMatrix, BuildMatrix(new ncCoord(0, 0, 0), new ncCoord(movelist[i].A.X, 0, 0), rot, ori));
					movelist[i].P = new ncCoord(rotatedPoint[3, 0], rotatedPoint[3, 1], rotatedPoint[3, 2]);
					if (movelist[i].Type == ncMove.MoveType.CircularCCW || movelist[i].Type == ncMove.MoveType.CircularCW || movelist[i].Type == ncMove.MoveType.CircularAPT)
					{
						pointMatrix = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { movelist[i].C.X, movelist[i].C.Y, movelist[i].C.Z, 1.0 } };
						rotatedPoint = Multiply(pointMatrix, BuildMatrix(new ncCoord(0, 0, 0), new ncCoord(movelist[i].A.X, 0, 0), rot, ori));
						movelist[i].C = new ncCoord(rotatedPoint[3, 0], rotatedPoint[3, 1], rotatedPoint[3, 2]);
						if (movelist[i].WorkPlane == ncMove.WorkingPlane.XY) pointMatrix = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 1.0, 1.0 } };
						else if (movelist[i].WorkPlane == ncMove.WorkingPlane.XZ) pointMatrix = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 1.0, 0.0, 1.0 } };
						else if (movelist[i].WorkPlane == ncMove.WorkingPlane.YZ) pointMatrix = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 1.0, 0.0, 0.0, 1.0 } };
						if (movelist[i].Type == ncMove.MoveType.CircularAPT)
						{
							pointMatrix = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { movelist[i].a.X, movelist[i].a.Y, movelist[i].a.Z, 1.0 } };
						}
						else
						{
							if (movelist[i].WorkPlane == ncMove.WorkingPlane.YZ) pointMatrix = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 1.0, 0.0, 0.0, 1.0 } };
							else if (movelist[i].WorkPlane == ncMove.WorkingPlane.XZ) pointMatrix = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 1.0, 0.0, 1.0 } };
							else pointMatrix = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 1.0, 1.0 } };
						}
						rotatedPoint = Multiply(pointMatrix, BuildMatrix(new ncCoord(0, 0, 0), new ncCoord(movelist[i].A.X, 0, 0), rot, ori));
						movelist[i].a = new ncCoord(rotatedPoint[3, 0], rotatedPoint[3, 1], rotatedPoint[3, 2]);
						movelist[i].WorkPlane = ncMove.WorkingPlane.CUSTOM;
					}
				}
				if (movelist[i].Mode == ncMove.KinMode.FourAxisHead || movelist[i].Mode == ncMove.KinMode.FiveAxisHeadHead)
				{
					// Head modes store the solution unnegated and rotate no points. Their check
					// for keeping A0 uses rot[1] instead of rot[0].
					movelist[i].A = new ncCoord(angle1, angle2, 0.0);
					if (Math.Abs(Math.Abs(rot[1].Z) - 1.0) < 0.000001 && Math.Abs(angle1) < 0.000001 && Math.Abs(angle2) > 0.000001)//Singularity
					{
						if (movelist[i].Mode == ncMove.KinMode.FiveAxisHeadHead) movelist[i].A = movelist[i].A0.Clone();
					}
				}
				while (movelist[i].A.X - movelist[i].A0.X > Math.PI) movelist[i].A.X = -(2 * Math.PI) + movelist[i].A.X;
				while (movelist[i].A.X - movelist[i].A0.X < -Math.PI) movelist[i].A.X = (2 * Math.PI) + movelist[i].A.X;
				while (movelist[i].A.Y - movelist[i].A0.Y > Math.PI) movelist[i].A.Y = -(2 * Math.PI) + movelist[i].A.Y;
				while (movelist[i].A.Y - movelist[i].A0.Y < -Math.PI) movelist[i].A.Y = (2 * Math.PI) + movelist[i].A.Y;
				// The loops just above add or subtract whole turns until each angle lies within π
				// of A0, so the axis takes the short way from the previous move. Example: A0.X =
				// 3.0 and A.X = -3.0 differ by -6.0, which is below -π, so A.X becomes -3.0 + 2π ≈
				// 3.283. These copies then seed the next move's A0 and P0.
				prevA = movelist[i].A.Clone();
				prevP = movelist[i].P.Clone();
			}

			// A local solver that shares axis1, axis2, angle1 and angle2 with the loop. It
			// normalises dir and picks a closed form by axis layout: one axis ±Z; both axes
			// horizontal (only if allowOrthogonal); or one axis ±X or ±Y with the other having no
			// component along it. A layout matching none leaves q1 and q2 as passed in, which the
			// caller has reset to 0.
			void SolveAngles(double[] dir, ref double q1, ref double q2, bool allowOrthogonal)
			{
				double nx = dir[0] / Math.Sqrt(dir[0] * dir[0] + dir[1] * dir[1] + dir[2] * dir[2]);
				double ny = dir[1] / Math.Sqrt(dir[0] * dir[0] + dir[1] * dir[1] + dir[2] * dir[2]);
				double nz = dir[2] / Math.Sqrt(dir[0] * dir[0] + dir[1] * dir[1] + dir[2] * dir[2]);
				// Norm of (x, y, |z| - 1) below 1e-6 means axis1 is ±Z. q2 then comes from nz
				// alone through acos, and q1 from atan2 of the x and y parts. Example: axis2 = X
				// and n = (1, 0, 0) give q2 = acos(0) = π/2 and q1 = atan2(1, 0) = π/2.
				if (Norm(new[] { axis1[0], axis1[1], Math.Abs(axis1[2]) - 1 }) < 0.000001)
				{//main
					q2 = Math.Acos((nz - axis2[2] * axis2[2]) / (1 - axis2[2] * axis2[2]));
					// Rounding can push the acos argument past ±1, and an axis2 that is also along
					// Z makes it 0/0. Either gives NaN, which becomes 0.
					if (double.IsNaN(q2)) q2 = 0;
					q1 = Math.Atan2(ny * (axis2[0] * axis2[2] * (1 - Math.Cos(q2)) + axis2[1] * Math.Sin(q2)) - nx * (axis2[1] * axis2[2] * (1 - Math.Cos(q2)) - axis2[0] * Math.Sin(q2)), nx * (axis2[0] * axis2[2] * (1 - Math.Cos(q2)) + axis2[1] * Math.Sin(q2)) + ny * (axis2[1] * axis2[2] * (1 - Math.Cos(q2)) - axis2[0] * Math.Sin(q2)));
				}
				else if (Norm(new[] { axis2[0], axis2[1], Math.Abs(axis2[2]) - 1 }) < 0.000001)
				{//main
					// Mirror of the case above, with the roles swapped, for when axis2 is ±Z.
					q1 = Math.Acos((nz - axis1[2] * axis1[2]) / (1 - axis1[2] * axis1[2]));
					if (double.IsNaN(q1)) q1 = 0;
					q2 = Math.Atan2(ny * (axis1[0] * axis1[2] * (1 - Math.Cos(q1)) + axis1[1] * Math.Sin(q1)) - nx * (axis1[1] * axis1[2] * (1 - Math.Cos(q1)) - axis1[0] * Math.Sin(q1)), nx * (axis1[0] * axis1[2] * (1 - Math.Cos(q1)) + axis1[1] * Math.Sin(q1)) + ny * (axis1[1] * axis1[2] * (1 - Math.Cos(q1)) - axis1[0] * Math.Sin(q1)));
				}
				else if (Math.Abs(axis1[2]) < 0.000001 && Math.Abs(axis2[2]) < 0.000001 && allowOrthogonal == true)
				{
					// Here axis1 lies along Y and axis2 along X. angle1 is the tilt of dir in the
					// XZ plane, and angle2 follows from the Y part. Example: dir = (1, 0, 1) gives
					// angle1 = π/4 and angle2 = 0. These branches write angle1 and angle2
					// directly, the same variables the caller passes as q1 and q2; other
					// horizontal layouts leave them unchanged.
					if (Math.Abs(axis1[0]) < 0.000001 && Math.Abs(axis2[1]) < 0.000001)
					{
						angle1 = Math.Atan2(dir[0], dir[2]);
						angle2 = -Math.Atan2(dir[1] * Math.Cos(angle1), dir[2]);
					}
					else if (Math.Abs(axis1[1]) < 0.000001 && Math.Abs(axis2[0]) < 0.000001)
					{
						angle2 = Math.Atan2(dir[0], dir[2]);
						angle1 = -Math.Atan2(dir[1] * Math.Cos(angle2), dir[2]);
					}
				}
				else
				{
					//main
					if (Norm(new[] { Math.Abs(axis1[0]) - 1, axis1[1], axis1[2] }) < 0.000001 && Math.Abs(axis2[0]) < 0.000001)
					{
						// axis1 is ±X and axis2 has no X part. q2 comes from asin(nx / axis2.y)
						// and q1 from atan2. A quotient beyond ±1 makes asin return NaN, which the
						// check at the end turns into zero angles.
						q2 = Math.Asin(nx / axis2[1]);
						q1 = Math.Atan2(nz * (axis2[1] * axis2[2] * (1 - Math.Cos(q2))) - ny * (axis2[2] * axis2[2] * (1 - Math.Cos(q2)) + Math.Cos(q2)), ny * (axis2[1] * axis2[2] * (1 - Math.Cos(q2))) + nz * (axis2[2] * axis2[2] * (1 - Math.Cos(q2)) + Math.Cos(q2)));
					}
					else if (Norm(new[] { Math.Abs(axis2[0]) - 1, axis2[1], axis2[2] }) < 0.000001 && Math.Abs(axis1[0]) < 0.000001)
					{
						q1 = Math.Asin(nx / axis1[1]);
						q2 = Math.Atan2(nz * (axis1[1] * axis1[2] * (1 - Math.Cos(q1))) - ny * (axis1[2] * axis1[2] * (1 - Math.Cos(q1)) + Math.Cos(q1)), ny * (axis1[1] * axis1[2] * (1 - Math.Cos(q1))) + nz * (axis1[2] * axis1[2] * (1 - Math.Cos(q1)) + Math.Cos(q1)));
					}
					else if (Norm(new[] { axis1[0], Math.Abs(axis1[1]) - 1, axis1[2] }) < 0.000001 && Math.Abs(axis2[1]) < 0.000001)
					{
						// axis1 is ±Y and axis2 has no Y part. q2 comes from asin(-ny / axis2.x)
						// and q1 from atan2; the next branch is its mirror with the axes swapped.
						q2 = Math.Asin(-ny / axis2[0]);
						q1 = Math.Atan2(-nz * (axis2[0] * axis2[2] * (1 - Math.Cos(q2))) + nx * (axis2[2] * axis2[2] * (1 - Math.Cos(q2)) + Math.Cos(q2)), nx * (axis2[0] * axis2[2] * (1 - Math.Cos(q2))) + nz * (axis2[2] * axis2[2] * (1 - Math.Cos(q2)) + Math.Cos(q2)));
					}
					else if (Norm(new[] { axis2[0], Math.Abs(axis2[1]) - 1, axis2[2] }) < 0.000001 && Math.Abs(axis1[1]) < 0.000001)
					{
						q1 = Math.Asin(-ny / axis1[0]);
						q2 = Math.Atan2(-nz * (axis1[0] * axis1[2] * (1 - Math.Cos(q1))) + nx * (axis1[2] * axis1[2] * (1 - Math.Cos(q1)) + Math.Cos(q1)), nx * (axis1[0] * axis1[2] * (1 - Math.Cos(q1))) + nz * (axis1[2] * axis1[2] * (1 - Math.Cos(q1)) + Math.Cos(q1)));
					}
				}
				// Any NaN left from asin, acos or a zero-length dir resets both angles to 0, so no
				// NaN reaches the move.
				if (double.IsNaN(q1) || double.IsNaN(q2))
				{
					q1 = 0.0;
					q2 = 0.0;
				}
			}
		}
		/// <summary>
		/// Apply transformations for euler angles
		/// </summary>
		public void EulerAnglesTransform(ref List<ncMove> movelist, ncCoord[] rot, ncCoord[] ori)
		{
			for (int i = 0; i < movelist.Count; i++)
			{
				// Builds the X, Y and Z rotation matrices for A.X, A.Y and A.Z, then transposes
				// them to the row-vector convention MultiplyVector uses. Their product applies the
				// X rotation first, then Y, then Z.
				double[,] axis = new double[,] { { 1.0, 0.0, 0.0 }, { 0.0, Math.Cos(movelist[i].A.X), -Math.Sin(movelist[i].A.X) }, { 0.0, Math.Sin(movelist[i].A.X), Math.Cos(movelist[i].A.X) } };
				double[,] axis1 = new double[,] { { Math.Cos(movelist[i].A.Y), 0.0, Math.Sin(movelist[i].A.Y) }, { 0.0, 1.0, 0.0 }, { -Math.Sin(movelist[i].A.Y), 0, Math.Cos(movelist[i].A.Y) } };
				double[,] axis2 = new double[,] { { Math.Cos(movelist[i].A.Z), -Math.Sin(movelist[i].A.Z), 0.0 }, { Math.Sin(movelist[i].A.Z), Math.Cos(movelist[i].A.Z), 0.0 }, { 0.0, 0.0, 1.0 } };
				axis = Transpose(axis);
				axis1 = Transpose(axis1);
				axis2 = Transpose(axis2);
				double[,] rotation = Multiply(Multiply(axis, axis1), axis2);
				// P and P0 are rotated as vectors about the origin, with no pivot.
				double[] f = MultiplyVector(rotation, new double[] { movelist[i].P.X, movelist[i].P.Y, movelist[i].P.Z });
				movelist[i].P = new ncCoord(f[0], f[1], f[2]);
				f = MultiplyVector(rotation, new double[] { movelist[i].P0.X, movelist[i].P0.Y, movelist[i].P0.Z });
				movelist[i].P0 = new ncCoord(f[0], f[1], f[2]);
				//from angle(s)-axis to direction vector
				double[] dirVector = MultiplyVector(rotation, new double[] { 0.0, 0.0, 1.0 });
				// The Z unit vector rotated the same way becomes the tool direction. A0 gets a
				// copy, and KinDef switches to DirVector, so a later ReverseKin reads A directly
				// as a direction. Example: A = (π/2, 0, 0) gives the direction (0, -1, 0).
				movelist[i].A = new ncCoord(dirVector[0], dirVector[1], dirVector[2]);
				movelist[i].A0 = movelist[i].A.Clone();
				movelist[i].KinDef = ncMove.KinDefinition.DirVector;
			}
		}
		/// <summary>
		/// Modify machining movements depending of working mode (Bevel).
		/// </summary>
		public void ReverseKinBevel(ref ncCoord abc, ncCoord[] rot)
		{
			#region variables
			double[] axis1 = { 0, 0, 0 };//Relative plane components of 1st table rotation axis (w.r.t. XYZ)
			double[] axis2 = { 0, 0, 0 };//Relative plane components of 2nd table rotation axis (w.r.t. XYZ)
			double angle1, angle2;
			#endregion
			angle1 = 0.0;
			angle2 = 0.0;
			// Unlike ReverseKin, the axes stay in rot order and the horizontal-axes layout is
			// always allowed. abc is read as a direction and replaced by (angle1, angle2, 0), or
			// by (0, 0, 0) when every component is within 0.001 of zero.
			axis1 = new[] { rot[0].X, rot[0].Y, rot[0].Z };
			axis2 = new[] { rot[1].X, rot[1].Y, rot[1].Z };
			axis1 = Normalize(axis1);//normalize
			axis2 = Normalize(axis2);//normalize
			if (!(Math.Abs(abc.X) <= 0.001 && Math.Abs(abc.Y) <= 0.001 && Math.Abs(abc.Z) <= 0.001))
			{
				double[] n = { abc.X, abc.Y, abc.Z };
				SolveBevelAngles(n, ref angle1, ref angle2);
			}
			abc = new ncCoord(angle1, angle2, 0);

			// Same closed forms as ReverseKin's local solver, without the allowOrthogonal switch.
			// It reads axis1 and axis2 from the enclosing method.
			void SolveBevelAngles(double[] dir, ref double q1, ref double q2)
			{
				double nx = dir[0] / Math.Sqrt(dir[0] * dir[0] + dir[1] * dir[1] + dir[2] * dir[2]);
				double ny = dir[1] / Math.Sqrt(dir[0] * dir[0] + dir[1] * dir[1] + dir[2] * dir[2]);
				double nz = dir[2] / Math.Sqrt(dir[0] * dir[0] + dir[1] * dir[1] + dir[2] * dir[2]);
				if (Norm(new[] { axis1[0], axis1[1], Math.Abs(axis1[2]) - 1 }) < 0.000001)
				{
					q2 = Math.Acos((nz - axis2[2] * axis2[2]) / (1 - axis2[2] * axis2[2]));
					if (double.IsNaN(q2)) q2 = 0;
					q1 = Math.Atan2(ny * (axis2[0] * axis2[2] * (1 - Math.Cos(q2)) + axis2[1] * Math.Sin(q2)) - nx * (axis2[1] * axis2[2] * (1 - Math.Cos(q2)) - axis2[0] * Math.Sin(q2)), nx * (axis2[0] * axis2[2] * (1 - Math.Cos(q2)) + axis2[1] * Math.Sin(q2)) + ny * (axis2[1] * axis2[2] * (1 - Math.Cos(q2)) - axis2[0] * Math.Sin(q2)));
				}
				else if (Norm(new[] { axis2[0], axis2[1], Math.Abs(axis2[2]) - 1 }) < 0.000001)
				{
					q1 = Math.Acos((nz - axis1[2] * axis1[2]) / (1 - axis1[2] * axis1[2]));
					if (double.IsNaN(q1)) q1 = 0;
					q2 = Math.Atan2(ny * (axis1[0] * axis1[2] * (1 - Math.Cos(q1)) + axis1[1] * Math.Sin(q1)) - nx * (axis1[1] * axis1[2] * (1 - Math.Cos(q1)) - axis1[0] * Math.Sin(q1)), nx * (axis1[0] * axis1[2] * (1 - Math.Cos(q1)) + axis1[1] * Math.Sin(q1)) + ny * (axis1[1] * axis1[2] * (1 - Math.Cos(q1)) - axis1[0] * Math.Sin(q1)));
				}
				else if (Math.Abs(axis1[2]) < 0.000001 && Math.Abs(axis2[2]) < 0.000001)
				{
					if (Math.Abs(axis1[0]) < 0.000001 && Math.Abs(axis2[1]) < 0.000001)
					{
						angle1 = Math.Atan2(dir[0], dir[2]);
						angle2 = -Math.Atan2(dir[1] * Math.Cos(angle1), dir[2]);
					}
					else if (Math.Abs(axis1[1]) < 0.000001 && Math.Abs(axis2[0]) < 0.000001)
					{
						angle2 = Math.Atan2(dir[0], dir[2]);
						angle1 = -Math.Atan2(dir[1] * Math.Cos(angle2), dir[2]);
					}
				}
				else
				{
					if (Norm(new[] { Math.Abs(axis1[0]) - 1, axis1[1], axis1[2] }) < 0.000001 && Math.Abs(axis2[0]) < 0.000001)
					{
						q2 = Math.Asin(nx / axis2[1]);
						q1 = Math.Atan2(nz * (axis2[1] * axis2[2] * (1 - Math.Cos(q2))) - ny * (axis2[2] * axis2[2] * (1 - Math.Cos(q2)) + Math.Cos(q2)), ny * (axis2[1] * axis2[2] * (1 - Math.Cos(q2))) + nz * (axis2[2] * axis2[2] * (1 - Math.Cos(q2)) + Math.Cos(q2)));
					}
					else if (Norm(new[] { Math.Abs(axis2[0]) - 1, axis2[1], axis2[2] }) < 0.000001 && Math.Abs(axis1[0]) < 0.000001)
					{
						q1 = Math.Asin(nx / axis1[1]);
						q2 = Math.Atan2(nz * (axis1[1] * axis1[2] * (1 - Math.Cos(q1))) - ny * (axis1[2] * axis1[2] * (1 - Math.Cos(q1)) + Math.Cos(q1)), ny * (axis1[1] * axis1[2] * (1 - Math.Cos(q1))) + nz * (axis1[2] * axis1[2] * (1 - Math.Cos(q1)) + Math.Cos(q1)));
					}
					else if (Norm(new[] { axis1[0], Math.Abs(axis1[1]) - 1, axis1[2] }) < 0.000001 && Math.Abs(axis2[1]) < 0.000001)
					{
						q2 = Math.Asin(-ny / axis2[0]);
						q1 = Math.Atan2(-nz * (axis2[0] * axis2[2] * (1 - Math.Cos(q2))) + nx * (axis2[2] * axis2[2] * (1 - Math.Cos(q2)) + Math.Cos(q2)), nx * (axis2[0] * axis2[2] * (1 - Math.Cos(q2))) + nz * (axis2[2] * axis2[2] * (1 - Math.Cos(q2)) + Math.Cos(q2)));
					}
					else if (Norm(new[] { axis2[0], Math.Abs(axis2[1]) - 1, axis2[2] }) < 0.000001 && Math.Abs(axis1[1]) < 0.000001)
					{
						q1 = Math.Asin(-ny / axis1[0]);
						q2 = Math.Atan2(-nz * (axis1[0] * axis1[2] * (1 - Math.Cos(q1))) + nx * (axis1[2] * axis1[2] * (1 - Math.Cos(q1)) + Math.Cos(q1)), nx * (axis1[0] * axis1[2] * (1 - Math.Cos(q1))) + nz * (axis1[2] * axis1[2] * (1 - Math.Cos(q1)) + Math.Cos(q1)));
					}
				}
				if (double.IsNaN(q1) || double.IsNaN(q2))
				{
					q1 = 0.0;
					q2 = 0.0;
				}
			}
		}
		/// <summary>
		/// MemberwiseClone copies fields shallowly, so Rot, Ori and Elements are rebuilt from
		/// per-item clones. RefTranslation, RefRotation and the private matrix arrays stay shared
		/// with the source, so an in-place write through either object is seen by both until
		/// GetTransform reassigns that array.
		/// </summary>
		public ncKin Clone()
		{
			ncKin kout = (ncKin)MemberwiseClone();
			kout.Rot = new ncCoord[Rot.Length];
			for (int i = 0; i < Rot.Length; i++) kout.Rot[i] = Rot[i].Clone();
			kout.Ori = new ncCoord[Ori.Length];
			for (int i = 0; i < Ori.Length; i++) kout.Ori[i] = Ori[i].Clone();
			kout.Elements = new List<ncKinElement>();
			foreach (ncKinElement kine in Elements) kout.Elements.Add(kine.Clone());
			return kout;
		}
		/// <summary>
		/// Transformation matrix to Tool representation
		/// </summary>
		/// <returns>4x4 matrix</returns>
		public double[,] GetToolTransfrom()
		{
			// With CartesianRot, ks is combined with the inverse of ku's rotation, the same
			// correction ApplyTransform applies to Cartesian elements. Otherwise the ks array
			// itself is returned, not a copy.
			if (CartesianRot == true)
			{
				double[,] kc = new double[,] { { ku[0, 0], ku[0, 1], ku[0, 2], 0 }, { ku[1, 0], ku[1, 1], ku[1, 2], 0 }, { ku[2, 0], ku[2, 1], ku[2, 2], 0 }, { 0, 0, 0, 1 } };
				return Multiply(ks, Transpose(kc));
			}
			else return ks;
		}
		/// <summary>
		/// Calculates the rotated tool orientation for simulation.
		/// </summary>
		/// <returns>Tool direction vector</returns>
		public double[] GetToolN(ncMove.KinMode mode, ncCoord xyz, ncCoord abc, ncCoord[] rot = null, ncCoord[] ori = null)
		{
			// Returns the tool direction: the row vector (0, 0, -1) turned by the mode's rotation
			// matrices, with translations ignored by MultiplyVector. Outside Standard it
			// overwrites ks, ku or both, so calling it between GetTransform and ApplyTransform
			// changes what ApplyTransform reads.
			switch (mode)
			{
				case ncMove.KinMode.Standard:
					return new double[] { 0, 0, -1 };
				case ncMove.KinMode.FourAxisTable:
				case ncMove.KinMode.FiveAxisTableTable:
					// Table angles are negated here. Example: rot[0] = X, abc.X = π/2 and abc.Y =
					// 0 turn (0, 0, -1) about X by -π/2, giving (0, -1, 0).
					ku = BuildMatrix(null, new ncCoord(-abc.X, -abc.Y, 0), rot, ori);
					return MultiplyVector(ku, new double[] { 0, 0, -1 });
				case ncMove.KinMode.FiveAxisTableHead:
					ks = BuildMatrix(xyz, new ncCoord(0, abc.Y, 0), rot, ori);
					ku = BuildMatrix(null, new ncCoord(-abc.X, 0, 0), rot, ori);
					return MultiplyVector(Multiply(ks, ku), new double[] { 0, 0, -1 });
				case ncMove.KinMode.FourAxisHead:
				case ncMove.KinMode.FiveAxisHeadHead:
				case ncMove.KinMode.Bevel:
					if (mode == ncMove.KinMode.Bevel)
					{
						ReverseKinBevel(ref abc, rot);
					}
					ks = BuildMatrix(xyz, abc, rot, ori);
					return MultiplyVector(ks, new double[] { 0, 0, -1 });
			}
			return new double[] { 0, 0, -1 };
		}
		/// <summary>
		/// Calculates the moves transfromation for simulation.
		/// </summary>
		/// <returns>4x4 matrix</returns>
		public double[,] GetMovesTransfrom()
		{
			// With CartesianRot, ku's rotation block is replaced by identity while its last column
			// and translation row are kept, so only the table translation reaches the moves.
			// Otherwise the ku array itself is returned.
			if (CartesianRot == true) return new double[,] { { 1, 0, 0, ku[0, 3] }, { 0, 1, 0, ku[1, 3] }, { 0, 0, 1, ku[2, 3] }, { ku[3, 0], ku[3, 1], ku[3, 2], ku[3, 3] } };
			else return ku;
		}
		#region Private Methods
		/// <summary>
		/// Returns a row-vector 4x4 mapping p to ((p - ori[0])·R1 + ori[0] - ori[1])·R2 + ori[1].
		/// R1 turns by abc.X about rot[0] and R2 by abc.Y about rot[1]; the axes must be unit
		/// length. Without both rot and ori the result is identity and abc is not read. A non-null
		/// xyz then overwrites the whole translation row and discards the pivot terms, so a zero
		/// xyz yields a pure rotation.
		/// </summary>
		private double[,] BuildMatrix(ncCoord xyz, ncCoord abc, ncCoord[] rot = null, ncCoord[] ori = null)
		{
			double[,] d = new double[,] { { 1.0, 0.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0, 0.0 }, { 0.0, 0.0, 1.0, 0.0 }, { 0.0, 0.0, 0.0, 1.0 } };
			if (rot != null && ori != null)
			{
				double[] quat1 = AxisAngleToQuaternion(new[] { rot[0].X, rot[0].Y, rot[0].Z }, abc.X);//relative to main
				d[3, 0] = d[3, 0] - ori[0].X;//move pivot point to ori
				d[3, 1] = d[3, 1] - ori[0].Y;//move pivot point to ori
				d[3, 2] = d[3, 2] - ori[0].Z;//move pivot point to ori
				// QuaternionToMatrix4 gives the column-vector rotation, and its transpose is the
				// same rotation for row vectors. Multiplying on the right applies it after the
				// shift to the pivot.
				d = Multiply(d, Transpose(QuaternionToMatrix4(quat1)));
				d[3, 0] = d[3, 0] + ori[0].X;//move rot point back
				d[3, 1] = d[3, 1] + ori[0].Y;//move rot point back
				d[3, 2] = d[3, 2] + ori[0].Z;//move rot point back
				double[] quat2 = AxisAngleToQuaternion(new[] { rot[1].X, rot[1].Y, rot[1].Z }, abc.Y);//relative to main
				d[3, 0] = d[3, 0] - ori[1].X;//move pivot point to ori
				d[3, 1] = d[3, 1] - ori[1].Y;//move pivot point to ori
				d[3, 2] = d[3, 2] - ori[1].Z;//move pivot point to ori
				d = Multiply(d, Transpose(QuaternionToMatrix4(quat2)));
				d[3, 0] = d[3, 0] + ori[1].X;//move rot point back
				d[3, 1] = d[3, 1] + ori[1].Y;//move rot point back
				d[3, 2] = d[3, 2] + ori[1].Z;//move rot point back
			}
			if (xyz != null)
			{
				d[3, 0] = xyz.X;
				d[3, 1] = xyz.Y;
				d[3, 2] = xyz.Z;
			}
			return d;
		}

		/// <summary>
		/// Converts a rotation block to a quaternion in the (x, y, z, w) layout used by
		/// AxisAngleToQuaternion. A positive trace uses the w-based formula; otherwise the largest
		/// diagonal entry picks which component comes from the square root, which keeps the divisor
		/// s away from zero. Example: the identity has trace 3, so s = 4 and the result is (0, 0,
		/// 0, 1).
		/// </summary>
		private double[] MatrixToQuaternion(double[,] m)
		{
			double[] outvector = new double[4];
			double trace = m[0, 0] + m[1, 1] + m[2, 2];
			if (trace > 0)
			{
				double s = Math.Sqrt(trace + 1.0) * 2;
				outvector[3] = (0.25 * s);
				outvector[0] = (m[2, 1] - m[1, 2]) / s;
				outvector[1] = (m[0, 2] - m[2, 0]) / s;
				outvector[2] = (m[1, 0] - m[0, 1]) / s;
			}
			else if (m[0, 0] > m[1, 1] & m[0, 0] > m[2, 2])
			{
				double s = Math.Sqrt(1.0 + m[0, 0] - m[1, 1] - m[2, 2]) * 2;
				outvector[3] = (m[2, 1] - m[1, 2]) / s;
				outvector[0] = (0.25 * s);
				outvector[1] = (m[0, 1] + m[1, 0]) / s;
				outvector[2] = (m[0, 2] + m[2, 0]) / s;
			}
			else if (m[1, 1] > m[2, 2])
			{
				double s = Math.Sqrt(1.0 + m[1, 1] - m[0, 0] - m[2, 2]) * 2;
				outvector[3] = (m[0, 2] - m[2, 0]) / s;
				outvector[0] = (m[0, 1] + m[1, 0]) / s;
				outvector[1] = (0.25 * s);
				outvector[2] = (m[1, 2] + m[2, 1]) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + m[2, 2] - m[0, 0] - m[1, 1]) * 2;
				outvector[3] = (m[1, 0] - m[0, 1]) / s;
				outvector[0] = (m[0, 2] + m[2, 0]) / s;
				outvector[1] = (m[1, 2] + m[2, 1]) / s;
				outvector[2] = (0.25 * s);
			}
			return outvector;
		}

		/// <summary>
		/// Expects a unit axis, for which (axis·sin(angle/2), cos(angle/2)) is a unit quaternion.
		/// Example: axis Z and angle π give (0, 0, 1, 0). A longer axis scales the vector part, and
		/// the matrix built from it is then not a pure rotation.
		/// </summary>
		private double[] AxisAngleToQuaternion(double[] axis, double angle)
		{
			double[] outvector = new double[4];
			double s = Math.Sin(angle / 2);
			outvector[0] = axis[0] * s;
			outvector[1] = axis[1] * s;
			outvector[2] = axis[2] * s;
			outvector[3] = Math.Cos(angle / 2);
			return outvector;
		}

		/// <summary>
		/// Rotation matrix of a unit quaternion (x, y, z, w) for column vectors. Example: 90
		/// degrees about Z, q = (0, 0, 0.7071, 0.7071), gives rows (0, -1, 0), (1, 0, 0), (0, 0,
		/// 1).
		/// </summary>
		private double[,] QuaternionToMatrix3(double[] q)
		{
			double[,] outvector = new double[,] { { 1 - 2 * q[1] * q[1] - 2 * q[2] * q[2], 2 * q[0] * q[1] - 2 * q[2] * q[3], 2 * q[0] * q[2] + 2 * q[1] * q[3] },
				{ 2 * q[0] * q[1] + 2 * q[2] * q[3], 1 - 2 * q[0] * q[0] - 2 * q[2] * q[2], 2 * q[1] * q[2] - 2 * q[0] * q[3] },
				{ 2 * q[0] * q[2] - 2 * q[1] * q[3], 2 * q[1] * q[2] + 2 * q[0] * q[3], 1 - 2 * q[0] * q[0] - 2 * q[1] * q[1] } };
			return outvector;
		}

		/// <summary>
		/// The same rotation as QuaternionToMatrix3, embedded in a 4x4 with zero translation for
		/// use with Multiply.
		/// </summary>
		private double[,] QuaternionToMatrix4(double[] q)
		{
			double[,] outvector = new double[,] { { 1 - 2 * q[1] * q[1] - 2 * q[2] * q[2], 2 * q[0] * q[1] - 2 * q[2] * q[3], 2 * q[0] * q[2] + 2 * q[1] * q[3], 0 },
				{ 2 * q[0] * q[1] + 2 * q[2] * q[3], 1 - 2 * q[0] * q[0] - 2 * q[2] * q[2], 2 * q[1] * q[2] - 2 * q[0] * q[3],0 },
				{ 2 * q[0] * q[2] - 2 * q[1] * q[3], 2 * q[1] * q[2] + 2 * q[0] * q[3], 1 - 2 * q[0] * q[0] - 2 * q[1] * q[1],0 },
				{ 0, 0, 0, 1 } };
			return outvector;
		}

		/// <summary>
		/// Multiplies v, as a row vector, by the upper-left 3x3 of m and ignores the translation
		/// row. It therefore suits direction vectors and matches the row-vector convention of the
		/// 4x4 matrices.
		/// </summary>
		private double[] MultiplyVector(double[,] m, double[] v)
		{
			double[] outvector = new double[3];
			outvector[0] = m[0, 0] * v[0] + m[1, 0] * v[1] + m[2, 0] * v[2];
			outvector[1] = m[0, 1] * v[0] + m[1, 1] * v[1] + m[2, 1] * v[2];
			outvector[2] = m[0, 2] * v[0] + m[1, 2] * v[1] + m[2, 2] * v[2];
			return outvector;
		}

		/// <summary>
		/// A square product sized by m1's row count; m2 must be at least that size. For row-vector
		/// points, Multiply(A, B) applies A first, then B.
		/// </summary>
		private double[,] Multiply(double[,] m1, double[,] m2)
		{
			double sum = 0;
			double[,] result = new double[m1.GetLength(0), m1.GetLength(0)];
			for (int i = 0; i < m1.GetLength(0); i++)
			{
				for (int j = 0; j < m1.GetLength(0); j++)
				{
					sum = 0;
					for (int k = 0; k < m1.GetLength(0); k++)
					{
						sum = sum + m1[i, k] * m2[k, j];
					}
					result[i, j] = sum;
				}
			}
			return result;
		}

		/// <summary>
		/// Square transpose; for a pure rotation block this is also its inverse.
		/// </summary>
		private double[,] Transpose(double[,] m)
		{
			double[,] result = new double[m.GetLength(0), m.GetLength(0)];
			for (int i = 0; i < m.GetLength(0); i++)
			{
				for (int j = 0; j < m.GetLength(0); j++)
				{
					result[i, j] = m[j, i];
				}
			}
			return result;
		}

		/// <summary>
		/// Cross product v1 × v2 of two 3-vectors.
		/// </summary>
		private double[] Cross(double[] v1, double[] v2)
		{
			double[] result = new double[3];
			result[0] = v1[1] * v2[2] - v1[2] * v2[1];
			result[1] = -v1[0] * v2[2] + v1[2] * v2[0];
			result[2] = v1[0] * v2[1] - v1[1] * v2[0];
			return result;
		}

		private double Dot(double[] v1, double[] v2)
		{
			return v1[0] * v2[0] + v1[1] * v2[1] + v1[2] * v2[2];
		}

		/// <summary>
		/// Divides v by its length in place and returns the same array, so callers pass arrays they
		/// own. A zero vector gives NaN components, since 0/0 is NaN.
		/// </summary>
		private double[] Normalize(double[] v)
		{
			double length = Norm(v);
			for (int i = 0; i < v.Length; i++)
			{
				v[i] = v[i] / length;
			}
			return v;
		}

		/// <summary>
		/// Euclidean length. SolveAngles uses it to test axis shapes: for example, Norm(x, y, |z| -
		/// 1) below 1e-6 means the axis is ±Z.
		/// </summary>
		private double Norm(double[] v)
		{
			double sum = 0;
			for (int i = 0; i < v.Length; i++)
			{
				sum = sum + v[i] * v[i];
			}
			return Math.Sqrt(sum);
		}
		#endregion
	}
}
