/*
 * Converts objects to and from XML strings with XmlSerializer, and reads or writes those strings
 * as files under the application's Data folder. Serializing writes UTF-8 through an XmlTextWriter
 * into a memory stream and decodes the bytes back to a string. Deserializing re-encodes the string
 * as UTF-8 and parses it through a reader configured by CreateSafeReader. The ArrayList variants
 * need the element types listed so the serializer can handle them.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

public static class XMLRomper {

	private static string UTF8ByteArrayToString(byte[] characters) {
		UTF8Encoding encoding = new UTF8Encoding();
		string constructedString = encoding.GetString(characters);
		return( constructedString );
	}
	
	private static byte[] StringToUTF8ByteArray(string pXmlString) {
		UTF8Encoding encoding = new UTF8Encoding();
		byte[] byteArray = encoding.GetBytes(pXmlString);
		return byteArray;
	}

	/// <summary>
	/// Keeps only significant whitespace, normalizes line endings and attribute values, and with no
	/// resolver set does not fetch external resources the document refers to.
	/// </summary>
	private static XmlTextReader CreateSafeReader(MemoryStream memoryStream) {
		XmlTextReader reader = new XmlTextReader(memoryStream);
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		reader.Normalization = true;
		reader.XmlResolver = null;
		return reader;
	}

	public static string SerializeObject(object pObject) {
		string XmlizedString = null;
		MemoryStream memoryStream = new MemoryStream();
		XmlSerializer xs = new XmlSerializer(pObject.GetType());
		XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
		xs.Serialize(xmlTextWriter, pObject);
		// BaseStream is the same memory stream passed in, and ToArray copies every written byte
		// whatever the stream position.
		memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
		XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
		return XmlizedString;
	}
	
	public static string SerializeArrayList(ArrayList pObject, Type[] extraTypes) {
		string XmlizedString = null;
		MemoryStream memoryStream = new MemoryStream();
		XmlSerializer xs = new XmlSerializer(typeof(ArrayList), extraTypes);
		XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
		xs.Serialize(xmlTextWriter, pObject);
		memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
		XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
		return XmlizedString;
	}

	public static object DeserializeObject(string pXmlizedString, Type pType) {
		XmlSerializer xs = new XmlSerializer(pType);
		MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
		return xs.Deserialize(CreateSafeReader(memoryStream));
	}
	
	public static ArrayList DeserializeArrayList(string pXmlizedString, Type[] extraTypes) {
		XmlSerializer xs = new XmlSerializer(typeof(ArrayList), extraTypes);
		MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
		return (ArrayList)xs.Deserialize(CreateSafeReader(memoryStream));
	}

	public static void CreateXML(string _xmlData, string _FileName) {
		string _Path = Application.dataPath;
		Debug.Log("Saving to: " + _Path);
		StreamWriter writer;

		// The path is dataPath plus /Data/ plus the name; the folder is not created here, so a
		// missing Data folder makes CreateText throw.
		FileInfo t = new FileInfo(_Path + "/Data/" + _FileName);
		if (t.Exists) {
			t.Delete ();
		}
		writer = t.CreateText();
		writer.Write(_xmlData);
		writer.Close();
		Debug.Log("File written.");
	}
	
	public static string LoadXML(string _FileName) {
		string result = "";
		string _Path = Application.dataPath;
		Debug.Log("Loading from: " + _Path);
		// Throws if the file is missing; an empty file yields an empty string.
		StreamReader reader = File.OpenText(_Path + "/Data/" + _FileName);
		result = reader.ReadToEnd();
		reader.Close();
		Debug.Log("File Read");
		return result;
	}
}
