/*
 * Writes and reads an AudioClip in the save format. The record is a property-count byte, then the
 * name, sample count, channel count, frequency and the sample array. Read consumes the fields in
 * that same order.
 */
using UnityEngine;

public class MyExampleScript : MonoBehaviour
{
	public int[] intArray = new int[] { 1, 2, 3, 4, 5 };
	public string myString = "myString";
}

[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
public sealed class ES2_AudioClip : ES2Type
{
	public ES2_AudioClip() : base(typeof(UnityEngine.AudioClip))
	{
		this.key = 25;
	}

	public override void Write(object data, ES2Writer writer)
	{
		AudioClip clip = (AudioClip)data;
		writer.writer.Write((byte)5); // Number of properties in this type
		// GetData fills interleaved samples, one float per channel per sample. For example, 44100
		// samples in stereo gives 88200 floats.
		float[] samples = new float[clip.samples * clip.channels];
		clip.GetData(samples, 0);
		writer.writer.Write(clip.name);
		writer.writer.Write(clip.samples);
		writer.writer.Write(clip.channels);
		writer.writer.Write(clip.frequency);
		writer.Write<float>(samples);
	}

	public override object Read(ES2Reader reader)
	{
		AudioClip clip = null;
		string name = string.Empty;
		int numberOfPropertiesInThisType = reader.reader.ReadByte();
		var i = 0;
		int samples = 0, channels = 0, freq = 0;
		// Each loop index reads one field in write order. If the stored count is below 5, the clip
		// is never created and null is returned.
		for (; i < numberOfPropertiesInThisType; i++)
			switch (i)
			{
				case 0:
					name = reader.reader.ReadString();
					break;
				case 1:
					samples = reader.reader.ReadInt32();
					break;
				case 2:
					channels = reader.reader.ReadInt32();
					break;
				case 3:
					freq = reader.reader.ReadInt32();
					break;
				case 4:
					// The clip is created only once name, samples, channels and frequency have
					// been read. The sample array then follows in the stream.
					clip = AudioClip.Create(name, samples, channels, freq, false);
					clip.SetData(reader.ReadArray<float>(new ES2_float()), 0);
					break;
				default:
					return clip;
			}
		return clip;
	}
}
