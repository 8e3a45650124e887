/*
 * Exercises User and Takeover from a MonoBehaviour: Start registers or logs in the user and
 * creates the Takeover, and each public method passes inspector-set fields to one Takeover call
 * and logs the result. InsertData and TransferData read _user.GenerateId, so they expect Register
 * or Login to have finished.
 */
using JALNEDOR;
using UnityEngine;

public class TakeoverSample : MonoBehaviour {
    [SerializeField] private string _name;
    [SerializeField] private string _password;
    [SerializeField] private string _data;
    [SerializeField] private string _newName;
    [SerializeField] private string _newPassword;

    private User _user;

    private Takeover _takeover;

    private void Start() {
        _user = new User();
        //Create
        _takeover =
            new Takeover(NoUid, UidExists, UidMismatch, TakeoverFailure);

        // Register runs only when no generateId is stored; otherwise Login reuses the saved one.
        // The Takeover above was already created and does not wait for either.
        if (string.IsNullOrEmpty(_user.GenerateId)) {
            // With a null failure callback, a failed register or login goes unlogged.
            _user.Register(RegisterAndLoginSuccess, null);
        }
        else {
            _user.Login(RegisterAndLoginSuccess, null);
        }
    }

    private void RegisterAndLoginSuccess(UserJson json) {
        Debug.Log("RegisterAndLoginSuccess");
    }

    private void TakeoverFailure() {
        Debug.Log("TakeoverFailure");
    }

    private void NoUid() {
        Debug.Log("NoUid");
    }

    private void UidExists(TakeoverJson json) {
        Debug.Log("UidExists");
    }

    private void UidMismatch(TakeoverJson json) {
        Debug.Log("UidMismatch");
    }

    public void DataExists() {
        // Only checks PlayerPrefs for a stored uid; nothing is asked of the server.
        Debug.Log(!string.IsNullOrEmpty(_takeover.Uid));
    }

    public void CheckName() {
        // Logs true when the name is already taken.
        _takeover.CheckName(_name, CheckNameSuccess, CheckNameFailure);
    }

    private void CheckNameSuccess(bool judge) {
        Debug.Log("CheckNameSuccess : " + judge);
    }

    private void CheckNameFailure() {
        Debug.Log("CheckNameFailure");
    }

    public void CheckPassword() {
        // Logs the response's isPassword flag, or false when no response arrived.
        _takeover.CheckPassword(_password, CheckPasswordSuccess,
            CheckPasswordFailure);
    }

    private void CheckPasswordSuccess(bool judge) {
        Debug.Log("CheckPasswordSuccess : " + judge);
    }

    private void CheckPasswordFailure() {
        Debug.Log("CheckPasswordFailure");
    }

    public void InsertData() {
        // No exists callback is passed, so a taken name shows up only as InsertDataFailure after
        // the error log.
        _takeover.InsertData(_user.GenerateId, _name, _password, _data,
            InsertDataSuccess, InsertDataFailure);
    }

    private void InsertDataSuccess(TakeoverJson json) {
        Debug.Log("InsertDataSuccess : " + json.takeover.uid);
    }

    private void InsertDataFailure() {
        Debug.Log("InsertDataFailure");
    }

    public void LoadData() {
        // Uses the stored uid; a response reporting it unknown goes to UidMismatch instead of
        // LoadDataSuccess.
        _takeover.LoadData(LoadDataSuccess, LoadDataFailure);
    }

    private void LoadDataSuccess(TakeoverJson json) {
        Debug.Log("LoadDataSuccess : " + json.takeover.uid);
    }

    private void LoadDataFailure() {
        Debug.Log("LoadDataFailure");
    }

    public void UpdateData() {
        _takeover.UpdateData(_data, UpdateDataSuccess, UpdateDataFailure);
    }

    private void UpdateDataSuccess(TakeoverJson json) {
        Debug.Log("UpdateDataSuccess : " + json.takeover.uid);
    }

    private void UpdateDataFailure() {
        Debug.Log("UpdateDataFailure");
    }

    public void UpdateName() {
        // _password is the current password and _newName the replacement; the stored Name is sent
        // as the old name.
        _takeover.UpdateName(_password, _newName, UpdateNameSuccess,
            UpdateNameFailure);
    }

    private void UpdateNameSuccess(TakeoverJson json) {
        Debug.Log("UpdateNameSuccess : " + json.takeover.name);
    }

    private void UpdateNameFailure() {
        Debug.Log("UpdateNameFailure");
    }

    public void UpdatePassword() {
        // _password is the current one and _newPassword its replacement.
        _takeover.UpdatePassword(_password, _newPassword, UpdatePasswordSuccess,
            UpdatePasswordFailure);
    }

    private void UpdatePasswordSuccess(TakeoverJson json) {
        Debug.Log("UpdatePasswordSuccess");
    }

    private void UpdatePasswordFailure() {
        Debug.Log("UpdatePasswordFailure");
    }

    public void TransferData() {
        // On success the account found by _name and _password becomes this device's stored uid and
        // name.
        _takeover.TransferData(_user.GenerateId, _name, _password,
            TransferDataSuccess, TransferDataFailure);
    }

    private void TransferDataSuccess(TakeoverJson json) {
        Debug.Log("TransferDataSuccess : " + json.takeover.uid);
    }

    private void TransferDataFailure() {
        Debug.Log("TransferDataFailure");
    }
}
