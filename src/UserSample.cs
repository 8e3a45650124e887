/*
 * Registers or logs in a User on Start and exposes the returned UserDto in the public userDto
 * field.
 */
using JALNEDOR;
using UnityEngine;

public class UserSample : MonoBehaviour{
    public UserDto userDto;
    
    private void Start(){
        var user = new User();
        
        if (string.IsNullOrEmpty(user.GenerateId)) {
            user.Register(userJson => { 
                userDto = userJson.user;
            });
        }
        else {
            user.Login(userJson => {
                userDto = userJson.user;
            });
        }
    }
}
