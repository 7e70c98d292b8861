/// <summary>
/// Uploads a map to the community service, showing a wait dialog and then a dialog with the upload
/// result. SaveToServer subscribes the result handler before starting the upload, and the handler
/// unsubscribes itself after one result. Result codes without a case leave the message empty.
/// </summary>
public static class UISaveToServer
{
	public static void SaveToServer(MapObject data)
	{
		data.ConfirmSaveConflict();

        CommunityManager.OnLevelUploaded += CommunityManager_OnLevelUploaded;

        // Load blocking UI
        UIEventManager.ShowDialog(LanguagesDatabase.GetLanguageValue("UI_UPLOADING"), LanguagesDatabase.GetLanguageValue("UI_PLEASE_WAIT"), null);

		CommunityManager.Instance.UploadLevelToCommunity(data);
	}

    private static void Callback()
    {
        
    }

    private static void CommunityManager_OnLevelUploaded(bool bSuccessful, MapObject mapObject, EUploadResult result)
    {
		string sMessage = string.Empty;

		switch(result)
		{
			case EUploadResult.DuplicateFileName:
				sMessage = LanguagesDatabase.GetLanguageValue("UI_UPLOAD_MAP_EXISTS");
			break;

			case EUploadResult.UploadFailure:
			case EUploadResult.UploadFileFailure:
				sMessage = LanguagesDatabase.GetLanguageValue("UI_UPLOAD_FAILED");
			break;

			case EUploadResult.Success:
				sMessage = LanguagesDatabase.GetLanguageValue("UI_UPLOAD_SUCCESS");
			break;

			case EUploadResult.UserCommunityBan:
				sMessage = LanguagesDatabase.GetLanguageValue("UI_UPLOAD_BANNED");
			break;
		}

        UIEventManager.ShowDialog(LanguagesDatabase.GetLanguageValue("UI_UPLOADING"), sMessage, Callback);

        CommunityManager.OnLevelUploaded -= CommunityManager_OnLevelUploaded;
    }
}
