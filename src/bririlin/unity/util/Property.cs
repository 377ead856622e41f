/*
 * Typed container holding arrays of nested Property objects, ints, longs, strings and byte blocks
 * (bins, from PropertyBase), with a binary form. Writing emits the type count, then for each type
 * id 0 to 4 its id, element count and elements. Reading walks the same layout and merges into any
 * arrays already present. While writing, doArrayIndex tracks the byte offset. When isSaveSplit is
 * set, each bin is also compared with the last saved copy held in MonkeyMC static state.
 * Constructors, SetData and ToProperty copy arrays and nested Property objects deeply.
 */
using System;
using System.Collections.Generic;
using java.io;
using java.lang;

namespace bririlin.unity.util {
	public class Property : PropertyBase {
		///	<summary>pro</summary> 
		public Property[] pros;
		///	<summary>int</summary> 
		public int[] ints;
		///	<summary>lng</summary> 
		public long[] lngs;
		///	<summary>str</summary> 
		public string[] strs;

		/// <summary>
		/// Initializes a new instance of the <see cref="bririlin.unity.util.Property"/> class.
		/// </summary>
		public Property() {
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="bririlin.unity.util.Property"/> class.
		/// </summary>
		public Property(Property[] pros, int[] ints, long[] lngs, string[] strs, byte[][] bins) {
			// Every array is copied, so later changes to the caller's arrays do not reach this
			// Property.
			SetData(ints);
			SetData(lngs);
			SetData(strs);
			SetData(bins);
			SetData(pros);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="bririlin.unity.util.Property"/> class.
		/// </summary>
		/// <param name="property">Value.</param>
		public Property(Property property) {
			// A null source leaves every array null.
			if (property == null) {
				return;
			}
			SetData(property.ints);
			SetData(property.lngs);
			SetData(property.strs);
			SetData(property.bins);
			SetData(property.pros);
		}
		/// <summary>
		/// SetData the specified data.
		/// </summary>
		/// <param name="data">Data.</param>
		public void SetData(int[] data) {
			// Null clears the field. Otherwise the data is copied into a new array of the same
			// length, as in the other SetData overloads.
			this.ints = null;
			if (data == null) {
				return;
			}
			this.ints = new int[data.Length];
			JSystem.Arraycopy(data, 0, this.ints, 0, this.ints.Length);
		}
		/// <summary>
		/// SetData the specified data.
		/// </summary>
		/// <param name="data">Data.</param>
		public void SetData(long[] data) {
			this.lngs = null;
			if (data == null) {
				return;
			}
			this.lngs = new long[data.Length];
			JSystem.Arraycopy(data, 0, this.lngs, 0, this.lngs.Length);
		}
		/// <summary>
		/// SetData the specified data.
		/// </summary>
		/// <param name="data">Data.</param>
		public void SetData(string[] data) {
			this.strs = null;
			if (data == null) {
				return;
			}
			this.strs = new string[data.Length];
			JSystem.Arraycopy(data, 0, this.strs, 0, this.strs.Length);
		}
		/// <summary>
		/// SetData the specified data.
		/// </summary>
		/// <param name="data">Data.</param>
		public void SetData(byte[][] data) {
			// Each inner block is copied too, so no byte array is shared with data.
			this.bins = null;
			if (data == null) {
				return;
			}
			this.bins = new byte[data.Length][];
			for (int i = 0; i < this.bins.Length; i++) {
				this.bins[i] = new byte[data[i].Length];
				JSystem.Arraycopy(data[i], 0, this.bins[i], 0, this.bins[i].Length);
			}
		}
		/// <summary>
		/// SetData the specified data.
		/// </summary>
		/// <param name="data">Data.</param>
		public void SetData(Property[] data) {
			// Entries are copied through the copy constructor, so a null entry becomes an empty
			// Property rather than null.
			this.pros = null;
			if (data == null) {
				return;
			}
			this.pros = new Property[data.Length];
			for (int i = 0; i < this.pros.Length; i++) {
				this.pros[i] = new Property(data[i]);
			}
		}
		/// <summary>
		/// Load the specified data.
		/// </summary>
		/// <param name="data">Data.</param>
		public void Load(byte[] data) {
			// The stream is closed in finally, even when Load throws.
			ByteArrayInputStream bais = null;
			try {
				bais = new ByteArrayInputStream(data);
				Load(bais);
			} finally {
				if (bais != null) {
					bais.Close();
				}
				bais = null;
			}
		}
		/// <summary>
		/// Load the specified stream.
		/// </summary>
		/// <param name="stream">Stream.</param>
		public void Load(InputStream stream) {
			// The type id decides which array Read fills. Ids outside TYPE_PRO..TYPE_BIN consume
			// no elements.
			int types = StreamUtil.ReadInt(stream);
			for (int i = 0; i < types; i++) {
				int type;
				int size;
				byte[] ids = null;
				type = StreamUtil.ReadInt(stream);
				size = StreamUtil.ReadInt(stream);
				Read(stream, type, size, ids);
			}
		}
		/// <summary>
		/// Load the specified data.
		/// </summary>
		/// <param name="data">Data.</param>
		public void Load_iOS_OLD(byte[] data) {
			ByteArrayInputStream bais = null;
			try {
				bais = new ByteArrayInputStream(data);
				Load_iOS_OLD(bais);
			} finally {
				if (bais != null) {
					bais.Close();
				}
				bais = null;
			}
		}
		/// <summary>
		/// Load the specified stream.
		/// </summary>
		/// <param name="stream">Stream.</param>
		public void Load_iOS_OLD(InputStream stream) {
			// Same layout as Load, but stops before a type header once nothing is available. Data
			// that ends before the declared type count therefore loads what it has.
			int types = StreamUtil.ReadInt(stream);
			for (int i = 0; i < types; i++) {
				if (stream.Available() <= 0) {
					// iOS版で自己弁済が発動する環境下でクラッシュするため修正
					break;
				}
				
				int type;
				int size;
				byte[] ids = null;
				type = StreamUtil.ReadInt(stream);
				size = StreamUtil.ReadInt(stream);
				Read_iOS_OLD(stream, type, size, ids);
			}
		}
		/// <summary>
		/// Read the specified stream, type, size and ids.
		/// </summary>
		/// <param name="stream">Stream.</param>
		/// <param name="type">Type.</param>
		/// <param name="size">Size.</param>
		/// <param name="ids">Ids.</param>
		protected void Read_iOS_OLD(InputStream stream, int type, int size, byte[] ids) {
			if (TYPE_PRO <= type && type <= TYPE_BIN) {
				CheckSize(stream, size);
			}
			if (type == TYPE_PRO) {
				if (this.pros == null) {
					this.pros = new Property[size];
				}
				for (int i = 0; i < size; i++) {
					// Entries past the existing pros array are still loaded into a discarded
					// Property, so the stream stays aligned for the next type.
					if (i >= pros.Length) {
						// iOS版で自己弁済が発動する環境下でクラッシュするため修正
						Property skipped = new Property();
						skipped.Load(StreamUtil.Read(stream, true));
						continue;
					}
					// Nested data goes through the regular Load, not Load_iOS_OLD.
					Property pro = new Property(this.pros[i]);
					pro.Load(StreamUtil.Read(stream, true));
					if (0 <= i && i < this.pros.Length) {
						this.pros[i] = pro;
					}
				}
			}
			else if (type == TYPE_INT) {
				if (this.ints == null) {
					this.ints = new int[size];
				}
				for (int i = 0; i < size; i++) {
					int v = StreamUtil.ReadInt(stream);
					if (0 <= i && i < this.ints.Length) {
						this.ints[i] = v;
					}
				}
			}
			else if (type == TYPE_LNG) {
				if (this.lngs == null) {
					this.lngs = new long[size];
				}
				for (int i = 0; i < size; i++) {
					long v = StreamUtil.ReadLong(stream);
					if (0 <= i && i < this.lngs.Length) {
						this.lngs[i] = v;
					}
				}
			}
			else if (type == TYPE_STR) {
				if (this.strs == null) {
					this.strs = new string[size];
				}
				for (int i = 0; i < size; i++) {
					byte[] buf = StreamUtil.Read(stream, true);
					if (0 <= i && i < this.strs.Length) {
						this.strs[i] = StringUtil.GetString(buf);
					}
				}
			}
			else if (type == TYPE_BIN) {
				if (this.bins == null) {
					this.bins = new byte[size][];
				}
				for (int i = 0; i < size; i++) {
					byte[] v = StreamUtil.Read(stream, true);
					if (0 <= i && i < this.bins.Length) {
						this.bins[i] = v;
					}
				}
			}
		}
		/// <summary>
		/// Converts to byte array.
		/// </summary>
		/// <returns>The byte array.</returns>
		public override byte[] ToByteArray() {
			// doArrayIndex restarts at 0, so recorded offsets are relative to this Property's own
			// output. Nested Property objects count in their own field.
			ByteArrayOutputStream os = null;
			byte [] bytes;
			try { 
				doArrayIndex = 0;
				os = new ByteArrayOutputStream();
				ToByteArray(os);
				bytes = os.ToByteArray();
			} finally {
				if (os != null) {
					os.Close();
				}
				os = null;
			}
			return bytes;
		}
		public void ToByteArray(OutputStream os) {
			// All five type blocks are written in id order even for null arrays, since Size gives
			// 0 for them and Write emits nothing. The count takes 4 bytes and each id and size
			// pair takes 8.
			int types = GetTypeNum();
			StreamUtil.WriteInt(os, types);
			doArrayIndex += 4;
			for (int type = 0; type < types; type++) {
				StreamUtil.WriteInt(os, type);
				StreamUtil.WriteInt(os, Size(type));
				doArrayIndex += 8;
				Write(os, type);
			}
		}
		/// <summary>
		/// Read the specified stream, type, size and ids.
		/// </summary>
		/// <param name="stream">Stream.</param>
		/// <param name="type">Type.</param>
		/// <param name="size">Size.</param>
		/// <param name="ids">Ids.</param>
		protected void Read(InputStream stream, int type, int size, byte[] ids) {
			// A negative count, or one above the available bytes, is rejected before any array is
			// allocated.
			if (TYPE_PRO <= type && type <= TYPE_BIN) {
				CheckSize(stream, size);
			}
			if (type == TYPE_PRO) {
				// An existing array keeps its length: extra stream elements are read and dropped,
				// and trailing slots keep old values. With ints of length 3 and a count of 5, five
				// ints are consumed and the first three stored.
				if (this.pros == null) {
					this.pros = new Property[size];
				}
				for (int i = 0; i < size; i++) {
					// The stream is loaded over a copy of the current entry, so fields absent from
					// the nested data keep their values. Past the end of pros, an empty, discarded
					// Property still consumes the bytes.
					Property pro = new Property(i < this.pros.Length ? this.pros[i] : null);
					pro.Load(StreamUtil.Read(stream, true));
					if (0 <= i && i < this.pros.Length) {
						this.pros[i] = pro;
					}
				}
			}
			else if (type == TYPE_INT) {
				if (this.ints == null) {
					this.ints = new int[size];
				}
				for (int i = 0; i < size; i++) {
					int v = StreamUtil.ReadInt(stream);
					if (0 <= i && i < this.ints.Length) {
						this.ints[i] = v;
					}
				}
			}
			else if (type == TYPE_LNG) {
				if (this.lngs == null) {
					this.lngs = new long[size];
				}
				for (int i = 0; i < size; i++) {
					long v = StreamUtil.ReadLong(stream);
					if (0 <= i && i < this.lngs.Length) {
						this.lngs[i] = v;
					}
				}
			}
			else if (type == TYPE_STR) {
				if (this.strs == null) {
					this.strs = new string[size];
				}
				for (int i = 0; i < size; i++) {
					byte[] buf = StreamUtil.Read(stream, true);
					if (0 <= i && i < this.strs.Length) {
						this.strs[i] = StringUtil.GetString(buf);
					}
				}
			}
			else if (type == TYPE_BIN) {
				if (this.bins == null) {
					this.bins = new byte[size][];
				}
				for (int i = 0; i < size; i++) {
					byte[] v = StreamUtil.Read(stream, true);
					if (0 <= i && i < this.bins.Length) {
						this.bins[i] = v;
					}
				}
			}
		}
		/// <summary>
		/// Quick bound check: a count of 10 with 6 bytes available throws EndOfStreamException.
		/// </summary>
		private static void CheckSize(InputStream stream, int size) {
			if (size < 0 || size > stream.Available()) {
				throw new System.IO.EndOfStreamException();
			}
		}
		/// <summary>
		/// Writes the specified os and type.
		/// </summary>
		/// <param name="os">Os.</param>
		/// <param name="type">Type.</param>
		protected void Write(OutputStream os, int type) {
			// Each element's encoded size, with 4 extra bytes for blocks, is added to doArrayIndex
			// only while GameDefines.UseSplitUpdateData is on.
			if (type == TYPE_PRO) {
				if (this.pros == null) {
					return;
				}
				for (int i = 0; i < this.pros.Length; i++) {
                    // Each nested Property is written as one block produced by its own
                    // ToByteArray.
                    var data = this.pros[i].ToByteArray();
					StreamUtil.Write(os, data, true);
					if (GameDefines.UseSplitUpdateData) {
                        doArrayIndex += data.Length + 4;
					}
				}
			}
			else if (type == TYPE_INT) {
				if (this.ints == null) {
					return;
				}
				for (int i = 0; i < this.ints.Length; i++) {
					StreamUtil.WriteInt(os, this.ints[i]);
					if (GameDefines.UseSplitUpdateData) {
                        doArrayIndex += EncodeUtil.IntToByteAry(this.ints[i], true).Length;
                    }
				}
			}
			else if (type == TYPE_LNG) {
				if (this.lngs == null) {
					return;
				}
				for (int i = 0; i < this.lngs.Length; i++) {
					StreamUtil.WriteLong(os, this.lngs[i]);
					if (GameDefines.UseSplitUpdateData) {
                        doArrayIndex += EncodeUtil.LongToByteAry(this.lngs[i], true).Length;
					}
				}
			}
			else if (type == TYPE_STR) {
				if (this.strs == null) {
					return;
				}
				for (int i = 0; i < this.strs.Length; i++) {
                    StreamUtil.Write(os, StringEx.GetBytes(this.strs[i]), true);
					if (GameDefines.UseSplitUpdateData) {
                        doArrayIndex += StringEx.GetBytes(this.strs[i]).Length + 4;
                    }
				}
			}
			else if (type == TYPE_BIN) {
				if (this.bins == null) {
					return;
				}
				// Records where the bin elements start; I_GameEndIndex after the loop records
				// where they end.
				if(this.isSaveSplit) {
					Assets.MonkeyScript.MonkeyMC.I_GameStartIndex = doArrayIndex;
				}
				for (int i = 0; i < this.bins.Length; i++) {
					
					
					if(this.isSaveSplit){
						// FusionBytes is the 4-byte length header followed by the bin bytes. It is
						// the snapshot kept for, and compared against, the next save.
						byte[] headBytes = EncodeUtil.IntToByteAry(this.bins[i].Length,true);
						int FusionLen = this.bins[i].Length + 4;
						byte[] FusionBytes = new byte[FusionLen];
						for (int j = 0; j < 4; j++) {
							FusionBytes[j] = headBytes[j];
						}
						for (int j = 0; j < this.bins[i].Length; j++) {
							FusionBytes[j + 4] = this.bins[i][j];
						}
                        // With no history for slot i, the block becomes the baseline, and its node
                        // starts and ends at the current offset with no patch lists.
                        if (Assets.MonkeyScript.MonkeyMC.GameLastDataBins[i] == null || Assets.MonkeyScript.MonkeyMC.GameUpdateDataBinNode[i] == null) {
                            Assets.MonkeyScript.MonkeyMC.GameLastDataBins[i] = FusionBytes;
                            Assets.MonkeyScript.MonkeyMC.BinPatchNode tempPatchNode = new Assets.MonkeyScript.MonkeyMC.BinPatchNode();
                            Assets.MonkeyScript.MonkeyMC.GameUpdateDataBinNode[i] = tempPatchNode;
                            Assets.MonkeyScript.MonkeyMC.GameUpdateDataBinNode[i].StartIndex = doArrayIndex;
                            Assets.MonkeyScript.MonkeyMC.GameUpdateDataBinNode[i].LastIndex = doArrayIndex;

                        } else {
                            List<Assets.MonkeyScript.MonkeyMC.PatchNode> NodeList = new List<Assets.MonkeyScript.MonkeyMC.PatchNode>();
                            List<Assets.MonkeyScript.MonkeyMC.PatchNode> ExtNodeList = new List<Assets.MonkeyScript.MonkeyMC.PatchNode>();
                            List<Assets.MonkeyScript.MonkeyMC.PatchNode> RemoveNodeList = new List<Assets.MonkeyScript.MonkeyMC.PatchNode>();
                            // DoPatchFile gets the old and new blocks plus three lists to fill. On
                            // success, the new node's LastIndex is the previous node's StartIndex,
                            // so successive saves link back one step.
                            if (Assets.MonkeyScript.MonkeyMC.DoPatchFile(Assets.MonkeyScript.MonkeyMC.GameLastDataBins[i], FusionBytes, NodeList, ExtNodeList, RemoveNodeList)) {
                                Assets.MonkeyScript.MonkeyMC.GameLastDataBins[i] = FusionBytes;
                                Assets.MonkeyScript.MonkeyMC.BinPatchNode tempPatchNode = new Assets.MonkeyScript.MonkeyMC.BinPatchNode();
                                tempPatchNode.PatchNodeList = NodeList;
                                tempPatchNode.ExtNodeList = ExtNodeList;
                                tempPatchNode.RemoveNodeList = RemoveNodeList;
                                tempPatchNode.isOK = true;
                                tempPatchNode.LastIndex = Assets.MonkeyScript.MonkeyMC.GameUpdateDataBinNode[i].StartIndex; //上一个节点的开始索引
                                tempPatchNode.StartIndex = doArrayIndex;        //节点开始索引
                                tempPatchNode.len = FusionLen;
                                //更新索引
                                Assets.MonkeyScript.MonkeyMC.GameUpdateDataBinNode[i] = tempPatchNode;

                            } else {
                                // When DoPatchFile returns false, the slot is reset to a fresh
                                // baseline, as on a first save.
                                Assets.MonkeyScript.MonkeyMC.BinPatchNode tempPatchNode = new Assets.MonkeyScript.MonkeyMC.BinPatchNode();
                                Assets.MonkeyScript.MonkeyMC.GameUpdateDataBinNode[i] = tempPatchNode;
                                Assets.MonkeyScript.MonkeyMC.GameUpdateDataBinNode[i].StartIndex = doArrayIndex;
                                Assets.MonkeyScript.MonkeyMC.GameUpdateDataBinNode[i].LastIndex = doArrayIndex;
                                Assets.MonkeyScript.MonkeyMC.GameLastDataBins[i] = FusionBytes;
                            }
                        }
					}
					// The bin is written whether or not split tracking ran.
					StreamUtil.Write(os, this.bins[i], true);
					if (GameDefines.UseSplitUpdateData) {
						doArrayIndex += this.bins[i].Length + 4;
						
					}
				}
				
				if(this.isSaveSplit == true) {
					Assets.MonkeyScript.MonkeyMC.I_GameEndIndex = doArrayIndex;
				}
			}
		}
		/// <summary>
		/// Sizes the specified type.
		/// </summary>
		/// <returns>The size.</returns>
		/// <param name="type">Type.</param>
		public int Size(int type) {
			// Returns 0 for a null array or any id outside 0 to 4, so headers match what Write
			// emits.
			if (type == TYPE_PRO && this.pros != null) {
				return this.pros.Length;
			}
			if (type == TYPE_INT && this.ints != null) {
				return this.ints.Length;
			}
			if (type == TYPE_LNG && this.lngs != null) {
				return this.lngs.Length;
			}
			if (type == TYPE_STR && this.strs != null) {
				return this.strs.Length;
			}
			if (type == TYPE_BIN && this.bins != null) {
				return this.bins.Length;
			}
			return 0;
		}

		/// <summary>
		/// バイナリ領域を空にする
		/// DESTROY:bins
		/// </summary>
		public void DisposeBin() {
			// Empties the contents but keeps the slot count, so later writes still emit one empty
			// block per slot.
			if (this.bins != null) {
				for (int i = 0; i < this.bins.Length; i++) {
					this.bins[i] = new byte[0]; 
				}
			}
            doArrayIndex = 0;
        }

        /// <summary>
        /// クラス変換
        /// </summary>
        /// <returns></returns>
		public override Property ToProperty() {
			// A deep copy, not this instance.
			return new Property(this);
		}
	}
}
