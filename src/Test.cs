/*
 * Round-trips an ATransport through BinaryFormatter in memory and reads it back as a
 * BaseTransport. The copy stays in a local variable.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
    public class Test : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {
            ATransport transport = new ATransport();
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            //存储
            MemoryStream memoryStream = new MemoryStream();
            binaryFormatter.Serialize(memoryStream, transport);

            byte[] bytes = memoryStream.GetBuffer();
            memoryStream.Close();

            //读取
            memoryStream = new MemoryStream(bytes);
            // The as cast yields null if the deserialized object is not a BaseTransport.
            BaseTransport copy = binaryFormatter.Deserialize(memoryStream) as BaseTransport;

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
