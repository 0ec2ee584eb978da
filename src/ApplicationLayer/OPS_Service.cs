/*
 * Registers and signs in the users of user_op and bumps a counter kept in the setting table, each
 * call on its own connection. Registration refuses a taken user name before inserting. Login
 * checks the stored row in a fixed order: matching name and password, then the Validated flag,
 * then ValidUntilDate. Every failure, including a database error, comes back as IsSuccess false
 * with a message rather than an exception.
 */
using Dapper;
using DomainLayer;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.Resource;
using System;

namespace ApplicationLayer
{
    // The online price panel's users and counters.
    public class OPS_Service
    {
        public ResponceModel Insert_User(User_OP user)
        {
            try
            {
                using (var db = Db.Open())
                {
                    // A name already present stops the call with a failure before anything is
                    // written.
                    if (db.ExecuteScalar<int>("SELECT count(*) FROM user_op WHERE username = @UserName", user) > 0)
                    {
                        return new ResponceModel { IsSuccess = false, Message = "این نام کاربری قبلا ثبت شده است." };
                    }
                    // Dapper fills each @ name from the property of the same name on user, so
                    // Validated, DateTimeCreate and ValidUntilDate are stored as the caller set
                    // them; this method does not set them.
                    db.Execute("INSERT INTO user_op (username, password, fname, lname, phone, officeaddress, officenember, description, validated, datetimecreate, validuntildate) " +
                        "VALUES (@UserName, @Password, @FName, @LName, @Phone, @OfficeAddress, @OfficeNember, @Description, @Validated, @DateTimeCreate, @ValidUntilDate)", user);
                    return new ResponceModel { IsSuccess = true, Message = "ثبت نام با موفقیت انجام شد. پس از تایید مدیر میتوانید وارد شوید." };
                }
            }
            catch (Exception)
            {
                return new ResponceModel { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }

        // Only a validated user whose ValidUntilDate has not passed gets in.
        public ResponceModel Login(string userName, string password)
        {
            try
            {
                using (var db = Db.Open())
                {
                    // Name and password must both match one row; a wrong password and an unknown
                    // name get the same message.
                    var user = db.QueryFirstOrDefault<User_OP>("SELECT * FROM user_op WHERE username = @userName AND password = @password", new { userName, password });
                    if (user == null)
                        return new ResponceModel { IsSuccess = false, Message = "نام کاربری یا رمز عبور اشتباه است." };
                    if (!user.Validated)
                        return new ResponceModel { IsSuccess = false, Message = "حساب کاربری شما هنوز تایید نشده است." };
                    // Compared with the current local time, so an account whose ValidUntilDate is
                    // earlier than now is refused even on that same day.
                    if (user.ValidUntilDate < DateTime.Now)
                        return new ResponceModel { IsSuccess = false, Message = "اعتبار حساب کاربری شما به پایان رسیده است." };
                    return new ResponceModel { IsSuccess = true, Message = "ورود با موفقیت انجام شد." };
                }
            }
            catch (Exception)
            {
                return new ResponceModel { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }

        // Adds one to the setting ops_CountUpState; Message is the new count.
        public ResponceModel CountUpState()
        {
            try
            {
                using (var db = Db.Open())
                {
                    // The whole increment happens in one UPDATE: the stored text is cast to int,
                    // raised by one and written back, so "41" becomes "42". A value that is not an
                    // integer raises an error handled by the catch. With no such setting row no
                    // value is returned and count stays null.
                    string count = db.ExecuteScalar<string>("UPDATE setting SET value = (value::int + 1)::text WHERE name = 'ops_CountUpState' RETURNING value");
                    return new ResponceModel { IsSuccess = count != null, Message = count ?? MessageResource.NotFoundRecord };
                }
            }
            catch (Exception)
            {
                return new ResponceModel { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }
    }
}
