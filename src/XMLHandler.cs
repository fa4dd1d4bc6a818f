/*
 * Writes and reads an object as XML on disk, optionally through GZip. Serialize deletes any
 * existing file first and uses the runtime type of data, while Deserialize uses T. Failures are
 * caught and printed to the console, so callers see no exception and Deserialize then returns
 * default(T).
 */
using System.Xml.Serialization;
using System.IO;
using System.IO.Compression ;

public static class XMLHandler
{
	public static void Serialize<T> (string filename, T data, bool _compress = false)
	{
        XmlSerializer serializer = new XmlSerializer(data.GetType());
		try {
			// File.OpenWrite does not truncate, so without the delete a shorter write would leave
			// old bytes at the end of the file.
			if(File.Exists(filename))
				File.Delete(filename);

			if(_compress)
				using (GZipStream gzipStream = new GZipStream(File.OpenWrite(filename), CompressionMode.Compress))
					serializer.Serialize(gzipStream,data);
			else
				using (Stream stream = File.OpenWrite(filename))
					serializer.Serialize(stream,data);
		}
		catch(System.Exception e) {
			System.Console.WriteLine("Couldn't Serialize to file: " + filename + ". \n Error: " + e.Message);
		}
	}

	public static T Deserialize<T> (string filename, bool _compress = false)
	{
		Stream stream = null;
		try
		{
            XmlSerializer serializer = new XmlSerializer(typeof(T));
			if(_compress)
			{
                using (FileStream fileStream = File.Open(filename, FileMode.Open)) 
                    using (GZipStream gzipStream = new GZipStream(fileStream, CompressionMode.Decompress))
                    {
                        return (T)serializer.Deserialize(gzipStream);
                    }
            }
			else
			{
				stream = File.Open(filename, FileMode.Open);
                var data = (T)serializer.Deserialize(stream);
                stream.Close();
                return data;
			}
		}
		catch(System.Exception e) {
			// The uncompressed branch closes its stream by hand, so it is closed here if
			// deserializing throws.
			if(stream != null)
				stream.Close();
			System.Console.WriteLine("Couldn't Deserialize from file: " + filename + ". \n Error: " + e.Message);
            return default(T);
		}
	}
}
