/*
 * Saves objects to binary files and loads them back with .NET BinaryFormatter, resolving each path
 * through FilePathForPlatform first. A second loader reads the same format from a TextAsset in
 * Resources.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class _BinaryFormatter
{
  //클래스를 이진파일로 변경
  public void BinarySerialize<T>(T t, string FilePath)
  {
    FilePath = SolvidexFrameworks.SystemUtils.FilePathForPlatform(FilePath);

    BinaryFormatter bf = new BinaryFormatter();
    
    // FileMode.Create overwrites an existing file, so each save replaces the whole previous
    // content.
    FileStream fileStream = new FileStream(FilePath, FileMode.Create);
    bf.Serialize(fileStream, t);
    fileStream.Close();
  }

  //이진파일로 부터 Class 1개 객체로 변경
  public T BinaryDeserialize<T>(string FilePath)
  {
    FilePath = SolvidexFrameworks.SystemUtils.FilePathForPlatform(FilePath);

    BinaryFormatter bf = new BinaryFormatter();

    // FileMode.Open throws when the file does not exist.
    FileStream fileStream = new FileStream(FilePath, FileMode.Open);
    T t = (T)bf.Deserialize(fileStream);
    fileStream.Close();

    return t;
  }

  //스트림 스트림 읽기
  public T BinaryDeserializeFromResources<T>(string FilePath)
  {
    // Resources.Load takes a path without its extension, so everything from the first dot on is
    // cut: "Data/items.bytes" becomes "Data/items".
    if(FilePath.Contains("."))
      FilePath = FilePath.Remove(FilePath.IndexOf('.'));    //Resources 에서 .bytes 는 제외

    Debug.Log("BinaryDeserializeFromFileStream.FilePath edit result : " + FilePath);

    TextAsset _rawData = Resources.Load(FilePath) as TextAsset;            //.bytes 파일 읽기
    Stream readStream = new MemoryStream(_rawData.bytes);
    BinaryFormatter bf = new BinaryFormatter();
    T t = (T)bf.Deserialize(readStream);
    readStream.Close();

    return t;
  }

  
  //파일이 존재하는지 체크
  public bool IsExistFile(string FilePath)
  {
    FilePath = SolvidexFrameworks.SystemUtils.FilePathForPlatform(FilePath);
    return File.Exists(FilePath);
  }

  //파일 삭제
  public void DeleteFile(string FilePath)
  {
    FilePath = SolvidexFrameworks.SystemUtils.FilePathForPlatform(FilePath);
    if(IsExistFile(FilePath))
    {
      File.Delete(FilePath);
    }
  }

  #region FilePath_Reset_by_Platform
  private static byte[] myData;
  private string FilePath_Reset_throw_Platform(string FilePath)
  {
    //경로 설정
    FilePath = Application.streamingAssetsPath + "/" + FilePath;
  
    return FilePath;
  }
  #endregion
}
